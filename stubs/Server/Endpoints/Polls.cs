// Part of the portal backend stand-in: polls with the user's answers, voting, views and statistics computed from all answers.
using Newtonsoft.Json.Linq;

namespace PortalStandIn;

public static class PollEndpoints
{
    public static void Map(WebApplication app, PortalState s)
    {
        app.Get(s, "/rest/getPolls", (c, u) =>
        {
            int.TryParse(c.Q("offset"), out var offset);
            if (!int.TryParse(c.Q("limit"), out var limit) || limit <= 0) limit = 10;
            var page = s.Polls.OrderByDescending(p => p.IsOpen).ThenByDescending(p => p.Created).Skip(offset).Take(limit).Select(p => Dto(c, u, p)).ToList();
            return Api.Json(new { offset, limit, pageNumber = offset / limit, pageSize = page.Count, list = page });
        });

        app.Get(s, "/rest/getPoll", (c, u) =>
        {
            var poll = Find(s, c.Q("pollId"));
            return poll == null ? Api.Json(new { message = "Опрос не найден" }, 404) : Api.Json(Dto(c, u, poll));
        });

        app.Post(s, "/rest/incrementViewStatistics", (c, u, body) =>
        {
            var poll = Find(s, c.Q("pollId"));
            if (poll == null) return Api.Result(false, "INVALID_OR_EMPTY_DATA");
            poll.Views++;
            return Api.Result(true);
        });

        app.Post(s, "/rest/postPollAnswers", (c, u, body) =>
        {
            var dto = AuthEndpoints.Parse(body);
            var poll = Find(s, (string)dto?["id"]);
            if (poll == null) return Api.Result(false, "INVALID_OR_EMPTY_DATA");
            if (!poll.IsOpen) return Api.Result(false, "POLL_DEACTIVATED");
            if (poll.Answers.ContainsKey(u.Id)) return Api.Result(false, "ALREADY_SUBMITTED");
            var sent = (dto["questions"] as JArray ?? new JArray()).ToDictionary(q => (long?)q["id"] ?? 0);
            var answers = new Dictionary<long, PollAnswer>();
            foreach (var q in poll.Questions)
            {
                sent.TryGetValue(q.Id, out var a);
                var choice = (int?)a?["userChoice"] ?? -1;
                var text = ((string)a?["userTextAnswer"])?.Trim();
                PollAnswer answer = q.Type switch
                {
                    "RADIO" when choice >= 0 && choice < q.Choices.Count => new PollAnswer { Choice = choice, Text = q.Choices[choice].Text },
                    "SCALE" when choice >= 1 && choice <= 5 => new PollAnswer { Choice = choice },
                    "INPUT" or "MULTILINE_INPUT" when !string.IsNullOrEmpty(text) => new PollAnswer { Text = text },
                    _ => null
                };
                if (answer == null && q.IsCompulsory) return Api.Result(false, "QUESTION_IS_COMPULSORY");
                if (answer != null) answers[q.Id] = answer;
            }
            poll.Answers[u.Id] = answers;
            poll.AnsweredAt[u.Id] = DateTime.Now;
            return Api.Result(true);
        });

        app.Get(s, "/rest/getPollStatistics", (c, u) =>
        {
            var poll = Find(s, c.Q("pollId"));
            if (poll == null) return Api.Json(new { message = "Опрос не найден" }, 404);
            poll.Answers.TryGetValue(u.Id, out var mine);
            return Api.Json(new
            {
                id = poll.Id, name = poll.Name, description = poll.Description, active = poll.IsOpen, unicodeIcon = poll.Icon, color = poll.Color,
                createdAt = Api.Iso(poll.Created), activatedAt = Api.Iso(poll.Created),
                questionStatistics = poll.Questions.Select(q =>
                {
                    var given = poll.Answers.Values.Select(a => a.GetValueOrDefault(q.Id)).Where(a => a != null).ToList();
                    double Share(int votes) => given.Count == 0 ? 0 : Math.Round((double)votes / given.Count, 4);
                    return new
                    {
                        id = q.Id, name = q.Name, description = q.Description, isCompulsory = q.IsCompulsory, type = q.Type,
                        averageScale = q.Type == "SCALE" && given.Count > 0 ? Math.Round(given.Average(a => a.Choice), 2) : 0,
                        userTextAnswer = mine?.GetValueOrDefault(q.Id)?.Text ?? (q.Type == "SCALE" ? mine?.GetValueOrDefault(q.Id)?.Choice.ToString() : null),
                        radioDetails = q.Type != "RADIO" ? null : q.Choices.Select((ch, i) => new
                        {
                            pollQuestionId = q.Id, totalVotes = given.Count(a => a.Choice == i), percentage = Share(given.Count(a => a.Choice == i)),
                            pollAnswerChoiceId = ch.Id, pollAnswerChoiceText = ch.Text
                        }),
                        scaleDetails = q.Type != "SCALE" ? null : Enumerable.Range(1, 5).Select(r => new
                        {
                            rating = r, votesCount = given.Count(a => a.Choice == r), percentage = Share(given.Count(a => a.Choice == r))
                        })
                    };
                })
            });
        });
    }

    static Poll Find(PortalState s, string id) => long.TryParse(id, out var n) ? s.Polls.FirstOrDefault(p => p.Id == n) : null;

    static object Dto(HttpContext c, User u, Poll p)
    {
        p.Answers.TryGetValue(u.Id, out var mine);
        return new
        {
            id = p.Id,
            name = p.Name,
            description = p.Description,
            active = p.IsOpen,
            unicodeIcon = p.Icon,
            color = p.Color,
            createdAt = Api.Iso(p.Created),
            activatedAt = Api.Iso(p.Created),
            deactivatedAt = p.Deactivated == null ? null : Api.Iso(p.Deactivated.Value),
            answered = mine != null,
            answeredDate = mine != null && p.AnsweredAt.TryGetValue(u.Id, out var at) ? Api.Iso(at) : null,
            pollResultType = p.ResultType,
            questions = p.Questions.Select(q => new
            {
                id = q.Id, name = q.Name, description = q.Description, isCompulsory = q.IsCompulsory, type = q.Type,
                userTextAnswer = mine?.GetValueOrDefault(q.Id)?.Text,
                userChoice = mine?.GetValueOrDefault(q.Id)?.Choice ?? -1,
                answerChoices = q.Choices.Select(ch => new { id = ch.Id, text = ch.Text })
            }),
            urls = p.Documents.Select(d => new { url = c.Abs(d.Url), urlName = d.UrlName })
        };
    }
}
