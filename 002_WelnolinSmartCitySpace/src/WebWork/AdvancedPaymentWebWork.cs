/*
 * Fetches the payment options for an account and submits a user payment to the REST backend.
 * PaymentOption is the deserialized option and turns its Image text into a Xamarin.Forms
 * ImageSource when first asked for it. PaymentUserData is what the app posts, and PaymentData is
 * the payment result taken out of the response wrapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Welnolin.SmartCitySpace.WebWork.Raw;
using Newtonsoft.Json;
using Xamarin.Forms;
using Welnolin.SmartCitySpace.Settings;

namespace Welnolin.SmartCitySpace.WebWork
{
    public class PaymentOption : WebWorkResult
    {
        /// <summary>
        /// Each constant's value is its own name, so IOS equals "IOS".
        /// </summary>
        public const string IOS = nameof(IOS);
        public const string ANDROID = nameof(ANDROID);
        public const string BROWSER = nameof(BROWSER);
        public const string LAUNCHER = nameof(LAUNCHER);
        public const string CUSTOM = nameof(CUSTOM);

        public int ServiceId { get; set; }
        public string LanguageCode { get; set; }
        public List<string> PaymentDeviceTypes { get; set; }
        public string ImageType { get; set; }
        public string Image { get; set; }
        public string ButtonText { get; set; }
        public string Token { get; set; }
        public string HtmlText { get; set; }
        public bool IsEmailRequired { get; set; }
        public string OpenWithType { get; set; }
        public Dictionary<string, string> Params { get; set; }

        private ImageSource imageSource;
        /// <summary>
        /// The source is built on first access and cached. If ImageType is neither "BASE64" nor
        /// "FONTAWESOME_ICON", the field stays null and the check runs again on every read.
        /// </summary>
        public ImageSource ImageSource
        {
            get
            {
                if (imageSource == null)
                {
                    if (ImageType == "BASE64")
                    {
                        // Strips a JPEG or PNG data-URI prefix so that only the Base64 payload
                        // remains; a null Image becomes an empty string.
                        var base64 = Image == null ? "" : Image.Replace("data:image/jpg;base64,", "").Replace("data:image/png;base64,", "");
                        // Decoding happens inside the stream factory, so invalid Base64 throws
                        // FormatException when the image loads, not when the property is read.
                        imageSource = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(base64)));
                    }
                    else if (ImageType == "FONTAWESOME_ICON")
                    {
                        // Reads PrimaryLightColor and FontAwesomeSolid from the application
                        // resources; a missing key throws at the indexer, and the font family must
                        // be an OnPlatform<string> or it becomes null.
                        imageSource = new FontImageSource
                        {
                            Glyph = Image.ParseAsUnicodeIcon(),
                            Color = (Color)Application.Current.Resources["PrimaryLightColor"],
                            Size = 24,
                            FontFamily = (Application.Current.Resources["FontAwesomeSolid"] as OnPlatform<string>)
                        };
                    }
                }

                return imageSource;
            }
        }
    }

    public class PaymentUserData
    {
        public string LanguageCode { get; set; }
        public string PaymentDeviceType { get; set; }
        public decimal Amount { get; set; }
        public string AccountIdentity { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
    }

    public class PaymentData
    {
        public string LanguageCode { get; set; }
        public string PaymentDeviceType { get; set; }
        public decimal Amount { get; set; }
        public string ExternalURL { get; set; }
        public string AuthorizedSuccessRedirect { get; set; }
        public string AuthorizedFailRedirect { get; set; }
        public string AnonymousSuccessRedirect { get; set; }
        public string AnonymousFailRedirect { get; set; }
    }

    public class AdvancedPaymentWebWork : WebWorkBase, IAdvancedPaymentWebWork
    {
        public async Task<List<PaymentOption>> GetPaymentOptions(string accountVerCommonId, string deviceType)
        {
            // The query names come from nameof, so renaming either method parameter changes the
            // names sent to the server.
            return await ExecuteRequestAsync(() => CreateGetRequest("/rest/getPaymentOptions", new Dictionary<string, string>
                {
                    [nameof(accountVerCommonId)] = accountVerCommonId,
                    [nameof(deviceType)] = deviceType,
                }), content => JsonConvert.DeserializeObject<List<PaymentOption>>(content, Default), true, false);
        }

        public async Task<PaymentData> PostUserPayment(PaymentUserData paymentUserData)
        {
            // Posts a JSON body to the REST address and returns only the Data of the WebWorkResult
            // wrapper in the response.
            return await ExecuteRequestAsync(() =>
            {
                // The body is serialized with JsonConvert's default settings, not the shared
                // Default settings that the response parsing uses.
                var content = new StringContent(JsonConvert.SerializeObject(paymentUserData), Encoding.UTF8, "application/json");

                // An empty dictionary is passed, so the URI carries no query string.
                var uri = BuildUri("/rest/postUserPayment", ApplicationHostSettings.REST_webaddress, new Dictionary<string, string>());

                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = uri,
                    Content = content
                };

                return request;
            }, content => JsonConvert.DeserializeObject<WebWorkResult<PaymentData>>(content, Default).Data, true, false);
        }
    }
}
