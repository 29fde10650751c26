/*
 * Poll question with its type flags, the user's typed or chosen answer and the available choices.
 * Only UserChoice raises PropertyChanged. ReadonlyUserInput builds a localized summary of the
 * answer that depends on the question type.
 */
using Welnolin.SmartCitySpace.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Welnolin.SmartCitySpace.Models
{
    public class PollQuestion : IId, INamedEntity, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so UserChoice's setter raises the
        /// event for "UserChoice".
        /// </summary>
        protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsCompulsory { get; set; }
        public string Type { get; set; }
        public bool IsInput => Poll.INPUT.Equals(Type);
        public bool IsMultilineInput => Poll.MULTILINE_INPUT.Equals(Type);
        public bool IsRadio => Poll.RADIO.Equals(Type);
        public bool IsScale => Poll.SCALE.Equals(Type);
        public string UserInput { get; set; }

        /// <summary>
        /// -1 means no choice has been made yet.
        /// </summary>
        private int userChoice = -1;
        public int UserChoice
        {
            get => userChoice;
            // The event is raised only when the value actually changes, so setting the same value
            // again does not notify bindings.
            set
            {
                if (userChoice != value)
                {
                    userChoice = value;
                    NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Radio questions show UserInput, and scale questions show UserChoice, which is -1 if
        /// nothing was chosen. Every other type, including unknown ones, shows UserInput as a typed
        /// answer.
        /// </summary>
        public string ReadonlyUserInput
        {
            get
            {
                if (IsRadio)
                {
                    return $"{Text.Get(TT.YOUR_CHOICE)}: {UserInput}";
                }
                else if (IsScale)
                {
                    return $"{Text.Get(TT.YOUR_RATING)}: {UserChoice.ToString()}";
                }
                else
                {
                    return $"{Text.Get(TT.YOUR_ANSWER)}: {UserInput}";
                }
            }
        }

        public List<PollAnswerChoice> AnswerChoices { get; set; } = new List<PollAnswerChoice>();
    }
}
