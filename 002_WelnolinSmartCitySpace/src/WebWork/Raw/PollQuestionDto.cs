/*
 * One poll question with its answer choices. It also carries the user's answer, either as text or
 * as a choice number.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Welnolin.SmartCitySpace.WebWork.Raw
{
    public class PollQuestionDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsCompulsory { get; set; }
        public string Type { get; set; }
        public string UserTextAnswer { get; set; }
        public int UserChoice { get; set; }
        /// <summary>
        /// Starts empty, so a question without choices gives an empty list, not null.
        /// </summary>
        public IList<PollAnswerChoicesDto> AnswerChoices { get; set; } = new List<PollAnswerChoicesDto>();
    }
}
