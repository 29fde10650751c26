/*
 * One selectable answer of a poll question, identified by Id.
 */
namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class PollAnswerChoicesDto
    {
        public long Id { get; set; }
        public string Text { get; set; }
    }
}
