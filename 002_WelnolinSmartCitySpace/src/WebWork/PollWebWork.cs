/*
 * Reads and submits polls through the REST service. Reads go through ExecuteRequestAsync with GET
 * requests marked withAuthentication. The two ConvertFromRaw overloads map between server DTOs and
 * the app's Poll model: one builds a full Poll for display, and the other reduces a filled-in Poll
 * to ids and answers for posting. Posting answers and registering a view build their own POST
 * requests and attach credentials from AccountManager. Both return a WebWorkResult whose Status is
 * the HTTP status code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Welnolin.SmartCitySpace.Models;
using Welnolin.SmartCitySpace.Auth;
using Welnolin.SmartCitySpace.Settings;
using Welnolin.SmartCitySpace.WebWork.Raw;

namespace Welnolin.SmartCitySpace.WebWork
{
  public class PollWebWork : WebWorkBase, IPollWebWork
  {
    public async Task<List<Poll>> GetPollsAsync( int offset, int limit )
    {
      return await ExecuteRequestAsync( 
        () => CreateGetRequest( "/rest/getPolls", new Dictionary<string, string>
        {
          { "offset", offset.ToString() },
          { "limit", limit.ToString() }
        } ),
        ( content ) =>
        {
          PagedListWrapper<PollDto> raw = Deserialize<PagedListWrapper<PollDto>>( content );
          var result = new List<Poll>();

          // Each DTO is converted in turn, so the result keeps the order of the page received.
          raw.List.ForEach( raw => result.Add( ConvertFromRaw( raw ) ) );

          return result;
        },
        withAuthentication: true );
    }

    public async Task<Poll> GetPollAsync( long pollId )
    {
      return await ExecuteRequestAsync( 
        () => CreateGetRequest( "/rest/getPoll", new Dictionary<string, string>
        {
          { "pollId", pollId.ToString() }
        } ),
        ( content ) =>
        {
          PollDto raw = Deserialize<PollDto>( content );
          Poll p = ConvertFromRaw( raw );

          return p;
        },
        withAuthentication: true );
    }

    public async Task<PollStatisticsDto> GetPollStatisticsAsync( Poll selectedPoll )
    {
      return await ExecuteRequestAsync( 
        () => CreateGetRequest( "/rest/getPollStatistics", new Dictionary<string, string>
        {
          { "pollId", selectedPoll.Id.ToString() }
        } ),
        ( content ) =>
        {
          // Statistics are returned as the raw DTO, with no conversion to a model.
          return JsonConvert.DeserializeObject<PollStatisticsDto>( content, Default );
        },
        withAuthentication: true );
    }

    public async Task<WebWorkResult> PostPollAsync( Poll selectedPoll )
    {
      //если нет идентификатора - вернулся статус "не авторизован"
      if ( !AccountManager.IsAuthorized )
      {
        // This returns before any request is built, so no network call is made without an
        // authorized account.
        return WebWorkResult.NotAuthorized;
      }

      var httpContent = new StringContent(
        JsonConvert.SerializeObject( ConvertFromRaw( selectedPoll ), Default ),
        Encoding.UTF8,
        "application/json" );
      HttpRequestMessage message = new HttpRequestMessage
      {
        Method = HttpMethod.Post,
        RequestUri = new Uri( $"{ApplicationHostSettings.REST_webaddress}/rest/postPollAnswers" ),
        Content = httpContent
      };
      // Credentials are written into the message headers, so this must happen before SendAsync.
      AccountManager.Authenticator.Authenticate( message.Headers );

      using ( var client = new HttpClient() )
      {
        var response = await client.SendAsync( message );
        // An empty body deserializes to null, in which case a fresh WebWorkResult is used. Either
        // way, Status is overwritten with the HTTP code, such as 200 or 500.
        var result = JsonConvert.DeserializeObject<WebWorkResult>( await response.Content.ReadAsStringAsync(), Default ) ?? new WebWorkResult();
        result.Status = (int)response.StatusCode;
        return result;
      }
    }

    public async Task<WebWorkResult> RegisterPollViewAsync( Poll selectedPoll )
    {
      //если нет идентификатора - вернулся статус "не авторизован"
      if ( !AccountManager.IsAuthorized )
      {
        return WebWorkResult.NotAuthorized;
      }

      // The poll id travels in the query string; the POST has no body.
      HttpRequestMessage message = new HttpRequestMessage
      {
        Method = HttpMethod.Post,
        RequestUri = new Uri( $"{ApplicationHostSettings.REST_webaddress}/rest/incrementViewStatistics?pollId=" + selectedPoll.Id )
      };
      AccountManager.Authenticator.Authenticate( message.Headers );

      using ( var client = new HttpClient() )
      {
        var response = await client.SendAsync( message );
        var result = JsonConvert.DeserializeObject<WebWorkResult>( await response.Content.ReadAsStringAsync(), Default ) ?? new WebWorkResult();
        result.Status = (int)response.StatusCode;
        return result;
      }
    }

    /// <summary>
    /// Builds the display model. Missing activation, creation and answer dates become
    /// DateTime.MinValue through GetValueOrDefault, while DeactivatedAt is copied as is.
    /// </summary>
    private static Poll ConvertFromRaw( PollDto data )
    {
      var r = new Poll
      {
        Id = data.Id.ToString(),
        ActivatedAt = data.ActivatedAt.GetValueOrDefault(),
        DeactivatedAt = data.DeactivatedAt,
        CreatedAt = data.CreatedAt.GetValueOrDefault(),
        Name = data.Name,
        Description = data.Description,
        Color = data.Color,
        UnicodeIcon = data.UnicodeIcon,
        IsActive = data.Active,
        Answered = data.Answered,
        AnsweredDate = data.AnsweredDate.GetValueOrDefault(),
        ResultType = data.PollResultType
      };

      foreach( var doc in data.Urls )
      {
        // Links with a blank URL are skipped, and a blank name falls back to the default name
        // "Документ".
        if( !string.IsNullOrWhiteSpace( doc.Url ) )
        {
          r.Documents.Add( new Document
          {
            Url = doc.Url,
            Name = string.IsNullOrWhiteSpace( doc.UrlName ) ? "Документ" : doc.UrlName
          } );
        }
      }

      foreach ( var question in data.Questions )
      {
        var q = new PollQuestion
        {
          IsCompulsory = question.IsCompulsory,
          Id = question.Id.ToString(),
          Name = question.Name,
          Type = question.Type,
          UserInput = question.UserTextAnswer,
          UserChoice = question.UserChoice
        };

        // For an unanswered poll, the stored choice is reset to -1, which the range check in the
        // posting conversion treats as no choice.
        if( !data.Answered )
        {
          q.UserChoice = -1;
        }

        foreach ( var choice in question.AnswerChoices )
        {
          var ch = new PollAnswerChoice()
          {
            Id = choice.Id.ToString(),
            Text = choice.Text
          };

          q.AnswerChoices.Add( ch );
        }

        r.Questions.Add( q );
      }

      return r;
    }

    /// <summary>
    /// Builds the posting DTO with only the poll and question ids plus the user's answers.
    /// long.Parse expects the numeric id strings written by the other overload and throws
    /// FormatException otherwise.
    /// </summary>
    private static PollDto ConvertFromRaw( Poll data )
    {
      var r = new PollDto
      {
        Id = long.Parse( data.Id )
      };

      foreach ( var question in data.Questions )
      {
        var q = new PollQuestionDto
        {
          Id = long.Parse( question.Id ),
          UserTextAnswer = question.UserInput,
          UserChoice = question.UserChoice
        };
        // UserChoice is an index into AnswerChoices, not a choice id. For a radio question with a
        // valid index, the text answer is replaced by that choice's text. With choices A, B and C
        // and UserChoice 1, UserTextAnswer becomes B; with -1 or 3, the typed text is kept.
        if ( question.Type == Poll.RADIO && question.UserChoice >= 0 && question.UserChoice < question.AnswerChoices.Count() )
        {
          q.UserTextAnswer = question.AnswerChoices.ElementAt( question.UserChoice ).Text;
        }
        r.Questions.Add( q );
      }

      return r;
    }
  }
}
