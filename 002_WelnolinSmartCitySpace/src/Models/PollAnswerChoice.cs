/*
 * Answer option of a poll question. Name returns Text so the option can be used as an
 * INamedEntity.
 */
namespace Welnolin.SmartCitySpace.Models
{
    public class PollAnswerChoice : IId, INamedEntity
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public bool IsQuizRightAnswer { get; set; }

        public string Name => Text;
    }
}
