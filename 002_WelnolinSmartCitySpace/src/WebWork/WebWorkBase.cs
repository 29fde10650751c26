/*
 * Shared HTTP plumbing for the REST clients: builds absolute URIs from a relative path and a
 * configured host, creates GET and POST requests, and sends them with a new HttpClient for each
 * call. Requests get auth headers from AccountManager just before sending. ExecuteRequestAsync
 * passes a successful body to a caller's adapter and otherwise broadcasts over MessagingCenter and
 * returns a fallback value, so reads do not throw on HTTP or network failure. The POST helpers
 * return a WebWorkResult whose Status is the HTTP code, or -1 on an exception. Deserialize tries
 * several reply shapes in turn before falling back to the raw text.
 */
using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.WebWork.Raw;
using System.Threading.Tasks;
using System.Text;
using System.Net.Http;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Settings;
using Xamarin.Forms;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class WebWorkBase
    {
        protected static readonly string JsonContentType = "application/json";

        /// <summary>
        /// One shared settings instance: unknown JSON members are ignored, null values are skipped
        /// on both read and write, and property names are camel-cased.
        /// </summary>
        protected static readonly JsonSerializerSettings Default = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Конструирует абсолютныый uri к с данного пути, параметры запроса по умолчанию базовый адрес системы
        /// </summary>
        public Uri BuildUri(string path)
        {
            return BuildUri(path, null);
        }
        /// <summary>
        /// Конструирует абсолютныый uri к с данного пути, параметры запроса, базовый адрес системы
        /// </summary>
        public Uri BuildUri(string path, IDictionary<string, string> parameters)
        {
            return BuildUri(path, ApplicationHostSettings.REST_webaddress, parameters);
        }

        /// <summary>
        /// Конструирует абсолютныый uri к с данного пути, параметры запроса, базовый адрес
        /// </summary>
        public Uri BuildUri(string path, string host, IDictionary<string, string> parameters)
        {
            // Host and path are joined as plain strings, so the path must start with '/' and the
            // host must not end with one: host H and path /rest/getUserSettings give
            // H/rest/getUserSettings.
            Uri url = new Uri($"{host}{path}");
            if (parameters != null)
            {
                // Each key is appended in the dictionary's enumeration order, and AddParameter
                // returns a new Uri each time, which replaces url.
                foreach (var p in parameters.Keys)
                {
                    url = url.AddParameter(p, parameters[p]);
                }
            }

            return url;
        }

        /// <summary>
        /// Конструирует HttpRequestMessage с данным относительным путем, параметрами. Относительный путь начинается с '/'.
        /// </summary>
        public HttpRequestMessage CreateGetRequest(string path, IDictionary<string, string> parameters)
        {
            Uri url = BuildUri(path, parameters);
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = url
            };

            return request;
        }

        public HttpRequestMessage CreateGetRequest(string path)
        {
            return CreateGetRequest(path, null);
        }

        public HttpRequestMessage CreateJsonPostRequest(string path, string jsonContent)
        {
            // The JSON text is wrapped as UTF-8 content with the application/json type; no query
            // parameters are added.
            return CreatePostRequest(path, 
                new StringContent(jsonContent, Encoding.UTF8, JsonContentType), 
                null);
        }

        /// <summary>
        /// Конструирует HttpRequestMessage с данным относительным путем, параметрами и данными(тело запроса).
        /// Относительный путь начинается с '/'.
        /// </summary>
        public HttpRequestMessage CreatePostRequest(string path, HttpContent content = null, Dictionary<string, string> parameters = null)
        {
            // POST requests always use the main REST host; only CreateFilePostRequest targets the
            // file host.
            var requestUri = BuildUri(path, parameters);
            return new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = requestUri,
                Content = content
            };
        }

        public HttpRequestMessage CreateFilePostRequest(string path, IDictionary<string, string> parameters = null)
        {
            // Uses the file host and leaves Content empty, so the caller must set the body before
            // sending.
            Uri url = BuildUri(path, ApplicationHostSettings.FILEREST_webaddress, parameters);
            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = url
            };

            return request;
        }

        /// <summary>
        /// Метод для выполнения запросов от имени пользователя (с токеном авторизации).
        /// Если пользователь не авторизован, выкидывается исключение (если это разрешено политикой Settings.Policy.ThrowNoAuthException).
        /// </summary>
        public async Task<T> ExecuteGetRequestAsync<T>(string path, Func<string, T> adaptData) where T : new()
        {
            return await ExecuteRequestAsync(() =>
            {
                return CreateGetRequest(path);
            }, adaptData);
        }

        private System.Net.Http.HttpClient CreateHttpClient()
        {
            // A fresh client and handler for each request; callers dispose the client through
            // their using blocks.
            return new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler());
        }

        public async Task<T> ExecuteRequestAsync<T>(Func<HttpRequestMessage> requestCreator, Func<string, T> resultCreator, bool withAuthentication = true, bool ignoreSuccessStatusCode = false)
        {
            // When not authorized and the policy does not throw, execution goes on and the request
            // is sent, with headers only if an Authenticator exists.
            if (withAuthentication && !AccountManager.IsAuthorized)
            {
                if (Policy.ThrowNoAuthException)
                {
                    throw new Exception("Not authorized. Go to login?");
                }
            }

            // The request is built outside the try, so an exception while creating it, such as a
            // bad URI, reaches the caller.
            var request = requestCreator.Invoke();
            try
            {
                if (withAuthentication)
                {
                    if (AccountManager.Authenticator != null)
                    {
                        AccountManager.Authenticator.Authenticate(request.Headers);
                    }
                }
                using (var client = CreateHttpClient())
                using (var response = await client.SendAsync(request))
                {
                    string content = await response.Content.ReadAsStringAsync();
                    // AuthIsOk is called as soon as any response body is read, whatever its status
                    // code.
                    AccountManager.AuthIsOk();
                    // With ignoreSuccessStatusCode set, an error body is also handed to
                    // resultCreator instead of being broadcast as a failure.
                    if (response.IsSuccessStatusCode || ignoreSuccessStatusCode)
                    {
                        // An exception thrown by resultCreator lands in the general catch below,
                        // so the caller gets the fallback value instead.
                        MessagingCenter.Send<WebWorkBase>(this, "WEBWORK_OK");
                        return resultCreator(content);  
                    }
                    else
                    {
                        // Если пришел ответ с ошибкой, создать кастомный exception и разослать месседж
                        var ex = new WebWorkException("Data fetch is not successful", response);
                        // Nothing is thrown here; control leaves the using block and reaches the
                        // fallback below. MessagingCenter delivers to subscribers of this exact
                        // argument type, and they run before the response is disposed.
                        MessagingCenter.Send<WebWorkBase, WebWorkException>(this, "WEBWORK_EXCEPTION", ex);
                    }
                }
            }
            catch (Exception ex) when (ex is System.Net.WebException || ex is HttpRequestException)
            {
                App.RegisterException(ex);
                // This broadcast uses Exception as its argument type, so subscribers registered
                // for WebWorkException do not receive it.
                MessagingCenter.Send<WebWorkBase, Exception>(this, "WEBWORK_EXCEPTION", ex);
            }
            catch (TaskCanceledException ex)
            {
                // Нормальная ситуация, вызванная долгим ожиданием ответа
                App.RegisterException(ex);
            }
            catch (Exception ex)
            {
                // Other exceptions are only registered, with no broadcast.
                App.RegisterException(ex);
            }

            try
            {
                // Fallback after any failure: a value type gives its default (0, false), a
                // reference type a new instance, so a List gives an empty list; a type without a
                // public parameterless constructor, such as string, makes Activator throw and null
                // is returned.
                if (typeof(T).IsValueType)
                {
                    return default(T);
                }
                else
                {
                    return (T)Activator.CreateInstance(typeof(T));
                }
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
                return default(T);
            }

        }

        public async Task<WebWorkResult> ExecutePostRequestAsync(Func<HttpRequestMessage> requestCreator)
        {
            // Unlike ExecuteRequestAsync, this overload always tries to authenticate and sends no
            // MessagingCenter messages.
            if (!AccountManager.IsAuthorized)
            {
                if (Policy.ThrowNoAuthException)
                {
                    throw new Exception("Not authorized. Go to login?");
                }
            }

            var request = requestCreator.Invoke();
            var content = "";
            try
            {
                // Authenticator is used without a null check; if it is null the throw is caught
                // below and Status -1 with MessageToken NullReferenceException is returned.
                AccountManager.Authenticator.Authenticate(request.Headers);

                using (var client = CreateHttpClient())
                using (var response = await client.SendAsync(request))
                {
                    content = await response.Content.ReadAsStringAsync();
                    // Пришел пустой ответ - не обязательный.
                    if (!string.IsNullOrEmpty(content))
                    {
                        // Whatever shape Deserialize finds, Status and Success are then
                        // overwritten from the HTTP response, so a body's own values there do not
                        // survive.
                        var resultTmp = Deserialize(content);
                        resultTmp.Status = (int)response.StatusCode;
                        resultTmp.Success = response.IsSuccessStatusCode;

                        return resultTmp;
                    }
                    // An empty body yields a result holding only the HTTP status and success flag.
                    return new WebWorkResult
                    {
                        Status = (int)response.StatusCode,
                        Success = response.IsSuccessStatusCode
                    };
                }
            }
            catch (System.Net.WebException ex)
            {
                // Not registered; MessageToken joins the type name and the WebExceptionStatus
                // name, such as "WebException: ConnectFailure".
                return new WebWorkResult { Status = -1, MessageToken = ex.GetType().Name + ": " + ex.Status.ToString() };
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
                return new WebWorkResult {Status = -1, MessageToken = ex.GetType().Name };
            }
        }

        /// <summary>
        /// The parser gets the raw body whatever the status code and is not given the HTTP status,
        /// so it must set Status and Success itself.
        /// </summary>
        public async Task<WebWorkResult> ExecutePostRequestAsync(Func<HttpRequestMessage> requestCreator, Func<string, WebWorkResult> parser)
        {
            if (!AccountManager.IsAuthorized)
            {
                if (Policy.ThrowNoAuthException)
                {
                    throw new Exception("Not authorized. Go to login?");
                }
            }

            var request = requestCreator.Invoke();
            try
            {
                AccountManager.Authenticator.Authenticate(request.Headers);

                using (var client = CreateHttpClient())
                using (var response = await client.SendAsync(request))
                {
                    string content = await response.Content.ReadAsStringAsync();
                    // An exception from the parser is caught below and becomes Status -1.
                    return parser.Invoke(content);
                }
            }
            catch (System.Net.WebException ex)
            {
                return new WebWorkResult { Status = -1, MessageToken = ex.GetType().Name + ": " + ex.Status.ToString() };
            }
            catch (Exception ex)
            {
                App.RegisterException(ex);
                return new WebWorkResult { Status = -1, MessageToken = ex.GetType().Name };
            }
        }

        /// <summary>
        /// Производит десериализацию объекта из json строки
        /// </summary>
        public T Deserialize<T>(string jsonContent)
        {
            return Deserialize<T>(jsonContent, Default);
        }

        /// <summary>
        /// Производит десериализацию объекта из json строки 
        /// </summary>
        public T Deserialize<T>(string jsonContent, JsonSerializerSettings settings)
        {
            return JsonConvert.DeserializeObject<T>(jsonContent, settings);
        }

        /// <summary>
        /// Метод пытается установить тип получаемой строки(результат / исключение), десериализовать её и вернуть орбъект соответствующего типа
        /// </summary>
        public WebWorkResult Deserialize(string jsonContent)
        {
            // First attempt: the reply as a WebWorkResult; any JsonException, including a type
            // mismatch, is registered and the next shape is tried. A literal null body returns
            // null here.
            try
            {
                return JsonConvert.DeserializeObject<WebWorkResult>(jsonContent, Default);
            }
            catch (JsonException ex)
            {
                App.RegisterException(ex, new Dictionary<string, string> { { "CONTENT", jsonContent } });
            }
            try
            {
                // Second attempt: a bare JSON string, so the body "TOKEN" in quotes gives
                // MessageToken TOKEN.
                var result = JsonConvert.DeserializeObject<string>(jsonContent, Default);
                return new WebWorkResult { MessageToken = result };
            }
            catch (JsonReaderException ex)
            {
                App.RegisterException(ex, new Dictionary<string, string> { { "CONTENT", jsonContent } });
            }
            try
            {
                // Third attempt: an error object with Message and Status, reported with Success
                // false.
                var sdr = JsonConvert.DeserializeObject<SpringDefaultExceptionResult>(jsonContent, Default);
                return new WebWorkResult { MessageToken = sdr.Message, Status = sdr.Status, Success = false };
            }
            catch (JsonReaderException ex)
            {
                App.RegisterException(ex, new Dictionary<string, string> { { "CONTENT", jsonContent } });
            }
            // When no shape parses, the raw text is logged as an event and returned as
            // MessageToken with Status -1.
            App.RegisterEvent($"JSONPARSER: {jsonContent}");
            return new WebWorkResult { MessageToken = jsonContent, Status = -1, Success = false };
        }

        public string Serialize(object obj, JsonSerializerSettings settings)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public string Serialize(object obj)
        {
            // Serializes with the shared Default settings, so null members are left out of the
            // output.
            return Serialize(obj, Default);
        }
    }

    /// <summary>
    /// Error carrying the HTTP response that failed; ExecuteRequestAsync broadcasts it instead of
    /// throwing it.
    /// </summary>
    [Serializable]
    public class WebWorkException : Exception
    {
        private System.Net.Http.HttpResponseMessage httpResponseMessage;

        public WebWorkException() { }
        public WebWorkException(string message) : base(message) { }
        public WebWorkException(string message, Exception inner) : base(message, inner) { }
        public WebWorkException(string message, System.Net.Http.HttpResponseMessage httpResponseMessage) : base(message) { this.httpResponseMessage = httpResponseMessage; }
        /// <summary>
        /// Only base data is restored here, so the response is null on an instance rebuilt from
        /// serialized data.
        /// </summary>
        protected WebWorkException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Null unless the response constructor was used; that response is disposed once the
        /// sending call's using block ends.
        /// </summary>
        public System.Net.Http.HttpResponseMessage HttpResponseMessage
        {
            get
            {
                return httpResponseMessage;
            }
        }
    }
}
