/*
 * Seeds an in-memory Poll store with two active polls, each holding compulsory questions built
 * inline in the constructor. A question's Type is a plain string, and the values used here are
 * Radio, Scale, Input and MultilineInput. Only the Radio questions are given AnswerChoices.
 * Question ids repeat across the two polls and choice ids repeat across questions. So an id
 * identifies a question only within its poll, and a choice only within its question.
 */
using System;
using System.Collections.Generic;
using Welnolin.SmartCitySpace.Models;

namespace Welnolin.SmartCitySpace
{
    public class MockPollsDataStore : BaseMockDataStore<Poll>
    {

        /// <summary>
        /// A fresh list is assigned first, so each instance holds exactly poll1 followed by poll2.
        /// </summary>
        public MockPollsDataStore() {
            items = new List<Poll>();
            // Poll1 has four questions in order: two Radio questions with three choices each, then
            // one Scale and one Input. The Scale and Input entries leave AnswerChoices at its
            // default.
            var poll1 = new Poll
            {
                Name = "Оцените качество и удобство детских площадок",
                Description = "Нам важно Ваше мнение",
                CreatedAt = new DateTime(2019, 2, 16, 12, 30, 0),
                Id = "1",
                UnicodeIcon = "\uf004",
                Color = "#FD143E",
                IsActive = true,
                Questions = new List<PollQuestion>(){
                    new PollQuestion{
                        // Question ids here begin at 2 rather than 1, and poll2 reuses the same
                        // values 2, 3 and 4.
                        Id = "2",
                        Name = "Нравится ли вам горка на площадке?",
                        IsCompulsory = true,
                        Type = "Radio",
                        AnswerChoices = new List<PollAnswerChoice>() {
                                        new PollAnswerChoice{Id= "10", Text= "Да, горка супер!"},
                                        new PollAnswerChoice{Id= "11", Text= "Нет, можно голову свернуть"},
                                        new PollAnswerChoice{Id= "12", Text= "Не знаю, не видел"}
                                        }
                    },
                    new PollQuestion{
                    Id = "3",
                    Name = "Хотите сделаем канатный маугли-парк?",
                    IsCompulsory = true,
                    Type = "Radio",
                    AnswerChoices = new List<PollAnswerChoice>() {
                                        new PollAnswerChoice{Id= "10", Text= "Да"},
                                        new PollAnswerChoice{Id= "11", Text= "Нет, это очень опасно. Можно привести много аргументов в длинном тексте, прежде чем просто ответить нет"},
                                        new PollAnswerChoice{Id= "12", Text= "Воздержусь"}
                                        }
                    },
                    new PollQuestion{
                    Id = "4",
                    Name = "Насколько вы довольны уборкой мест общего пользования?",
                    IsCompulsory = true,
                    Type = "Scale",
                    },
                    new PollQuestion{
                    Id = "5",
                    Name = "Какие газеты вы читаете",
                    IsCompulsory = true,
                    Type = "Input",
                    }
                }
            };

            // Poll2 has three questions. The first is a free-text MultilineInput. The second is a
            // Radio question with the same wording and choice ids as poll1's second question but
            // shorter choice texts. The third is a Scale question.
            var poll2 = new Poll
            {
                Name = "Любите когда тепло в квартире?",
                Description = "Нам важно Ваше мнение",
                CreatedAt = new DateTime(2019, 2, 16, 12, 30, 0),
                Id = "2",
                UnicodeIcon = "\uf005",
                Color = "#DD145E",
                IsActive = true,
                Questions = new List<PollQuestion>(){
                    new PollQuestion{
                        // This has the same id as poll1's first question but a different type, so
                        // lookups keyed by question id alone would collide between the polls.
                        Id = "2",
                        Name = "Что хранится у вас на балконе?",
                        IsCompulsory = true,
                        Type = "MultilineInput",

                    },
                    new PollQuestion{
                    Id = "3",
                    Name = "Хотите сделаем канатный маугли-парк?",
                    IsCompulsory = true,
                    Type = "Radio",
                    AnswerChoices = new List<PollAnswerChoice>() {
                                        new PollAnswerChoice{Id= "10", Text= "Да"},
                                        new PollAnswerChoice{Id= "11", Text= "Нет"},
                                        new PollAnswerChoice{Id= "12", Text= "Воздержусь"}
                                        }
                    },
                    new PollQuestion{
                    Id = "4",
                    Name = "Оцените качество работы дворника",
                    IsCompulsory = true,
                    Type = "Scale",
                    }
                }
            };
            
            items.Add(poll1);
            items.Add(poll2);
        }
    }

   
}
