/*
 * Shows a parental-gate arithmetic question with three answer buttons, exactly one of which is
 * wired to the right answer. In Awake every question object picks random operands and formats its
 * text once, then SetupQuestion chooses one question and places the right answer and two
 * distinct-looking distractors in random slots. A button press goes from the view model's select
 * action to RightAnswer or WrongAnswer, which log the result and raise onRightAnswer or
 * onWrongAnswer. SetupQuestion is private and only Awake calls it, so the question stays fixed for
 * the component's lifetime.
 */
using System;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.iBook.UI
{
    public class ParentalGateDialogView : UIView<ParentalGateViewModel>
    {
        /// <summary>
        /// A question pairs a text template with three random operands and an answer computed by
        /// function. Subclasses decide which operands are used and in what order.
        /// </summary>
        public abstract class QuestionData
        {
            public string question;

            public int xValue;
            public int yValue;
            public int zValue;

            public abstract int function();

            public QuestionData(string questionText)
            {
                question = questionText;
            }

            public virtual void InitValues()
            {
                // With Unity's integer Random.Range the upper bound is exclusive, so each operand
                // falls between 1 and 20.
                xValue = UnityEngine.Random.Range(1, 21);
                yValue = UnityEngine.Random.Range(1, 21);
                zValue = UnityEngine.Random.Range(1, 21);
            }

            /// <summary>
            /// The template is replaced with the formatted text. InitValues must therefore run only
            /// once per instance, or the text would keep the old numbers while function used the
            /// new ones.
            /// </summary>
            protected void FormatQuestion()
            {
                try
                {
                    question = String.Format(question, xValue, yValue, zValue);
                }
                catch (FormatException)
                {
                    try
                    {
                        question = String.Format(question, xValue, yValue);
                    }
                    catch (FormatException)
                    {
                        question = String.Format(question, xValue);
                    }
                }
            }
        }

        public class Question1 : QuestionData
        {
            public Question1(string questionText) : base(questionText) { }

            public override void InitValues()
            {
                base.InitValues();
                this.FormatQuestion();
            }

            public override int function()
            {
                return xValue + yValue;
            }
        }

        public class Question2 : QuestionData
        {
            public Question2(string questionText) : base(questionText) { }

            public override void InitValues()
            {
                base.InitValues();

                // The operands are swapped so that the difference is never negative. For example,
                // x=4 and y=9 become 9 - 4 = 5, and equal operands give 0.
                if (yValue > xValue)
                {
                    int tmp = xValue;
                    xValue = yValue;
                    yValue = tmp;
                }

                this.FormatQuestion();
            }

            public override int function()
            {
                return xValue - yValue;
            }
        }

        /// <summary>
        /// This must match the three slots that SetViewModelAnswer handles.
        /// </summary>
        private const int POSSIBLE_ANSWERS = 3;

        /// <summary>
        /// Each distractor bound lies between 1 and 10 away from the answer.
        /// </summary>
        private const int ANSWERS_DELTA = 10;

        public Action onRightAnswer;

        public Action onWrongAnswer;

        private readonly QuestionData[] _questions = new QuestionData[] {
            new Question1("{0} + {1} = ?"),
            new Question2("{0} - {1} = ?")
        };

        protected override void Awake()
        {
            base.Awake();

            // With no questions, setup is skipped and the view shows no question.
            if (_questions.Length < 1)
			{
                PRIVARADebug.Log("At least a Parental Gate question is required");
                return;
			}

            // First we call InitValues for all the possible questions
            // to check that FormatQuestion succeeds
            foreach (QuestionData question in _questions)
            {
                question.InitValues();
            }

            // Once all questions have been formatted without exceptions we take a random question.
            this.SetupQuestion();
        }

        /// <summary>
        /// Trace: with answer 12, a low offset of 5 gives minValue Clamp(7, 1, 12) = 7 and a high
        /// offset of 3 gives maxValue 15. If randomPointer is 1, the right answer goes to slot 1,
        /// the second value to slot 2 and the last to slot (3 % 3) = 0. The lower bound keeps
        /// distractors at 1 or above.
        /// </summary>
        private void SetupQuestion()
        {
            // 1. We take a question randomly from the list
            int randomQuestion = UnityEngine.Random.Range(0, _questions.Length);
            ViewModel.Question = _questions[randomQuestion].question;
            int answer = _questions[randomQuestion].function();

            int minValue = Mathf.Clamp(answer - UnityEngine.Random.Range(1, ANSWERS_DELTA + 1), 1, answer);
            int maxValue = answer + UnityEngine.Random.Range(1, ANSWERS_DELTA + 1);

            int randomPointer = UnityEngine.Random.Range(0, POSSIBLE_ANSWERS);

            this.SetViewModelAnswer(answer, randomPointer, true);

            int otherAnswer = UnityEngine.Random.Range(minValue, maxValue + 1);
            // maxValue is always above answer, so a clash is normally resolved by stepping up by
            // one.
            if (otherAnswer == answer)
            {
                // We cannot have two buttons with the same value
                if (otherAnswer < maxValue)
                {
                    otherAnswer++;
                }
                else
                {
                    otherAnswer--;
                }
            }

            SetViewModelAnswer(otherAnswer, ++randomPointer % POSSIBLE_ANSWERS, false);

            int lastAnswer = UnityEngine.Random.Range(minValue, maxValue + 1);

            bool isAdding = true;
            // Neither other values can be the same as any other
            int counter = 100;
            // The loop walks away from both taken values and reverses direction, clamping back
            // into range, whenever it leaves [minValue, maxValue].
            while (lastAnswer == answer || lastAnswer == otherAnswer)
            {
                lastAnswer = isAdding ? lastAnswer + 1 : lastAnswer - 1;

                // Corner case in which the clamping began to increment and then goes down again.
                if (lastAnswer < minValue || lastAnswer > maxValue)
                {
                    isAdding = !isAdding;
                    lastAnswer = Mathf.Clamp(lastAnswer, minValue, maxValue);
                }

                --counter;
                // After 100 steps the loop gives up and places lastAnswer next to the answer,
                // clamped into range.
                if (counter <= 0)
                {
                    // This should not happen, there is a problem with maxValue or minValue.
                    // We just do the trick to be sure that there are no equals.
                    if (answer < maxValue)
                    {
                        lastAnswer = answer + 1;
                    }
                    else
                    {
                        lastAnswer = answer - 1;
                    }
                    lastAnswer = Mathf.Clamp(lastAnswer, minValue, maxValue);
                    break;
                }
            }

            SetViewModelAnswer(lastAnswer, ++randomPointer % POSSIBLE_ANSWERS, false);
        }

        /// <summary>
        /// Every call sets the label of its slot. Only the right-answer call rewires all three
        /// select actions, so the wrong-answer calls can come in any order without disturbing the
        /// wiring. Positions other than 0, 1 and 2 are ignored.
        /// </summary>
        private void SetViewModelAnswer(int answer, int answerPosition, bool isTheRightAnswer)
        {
            switch (answerPosition)
            {
                case 0:
                    ViewModel.FirstAnswer = answer.ToString();
                    if (isTheRightAnswer)
                    {
                        ViewModel.onSelectFirstAnswer = RightAnswer;
                        ViewModel.onSelectSecondAnswer = WrongAnswer;
                        ViewModel.onSelectThirdAnswer = WrongAnswer;
                    }
                    break;
                case 1:
                    ViewModel.SecondAnswer = answer.ToString();
                    if (isTheRightAnswer)
                    {
                        ViewModel.onSelectFirstAnswer = WrongAnswer;
                        ViewModel.onSelectSecondAnswer = RightAnswer;
                        ViewModel.onSelectThirdAnswer = WrongAnswer;
                    }
                    break;
                case 2:
                    ViewModel.ThirdAnswer = answer.ToString();
                    if (isTheRightAnswer)
                    {
                        ViewModel.onSelectFirstAnswer = WrongAnswer;
                        ViewModel.onSelectSecondAnswer = WrongAnswer;
                        ViewModel.onSelectThirdAnswer = RightAnswer;
                    }
                    break;
            }
        }

        /// <summary>
        /// The result is forwarded to listeners only when one is attached. Otherwise the press is
        /// just logged.
        /// </summary>
        private void RightAnswer()
        {
            PRIVARADebug.Log(LogLevel.Debug, "Right answer");
            if (this.onRightAnswer != null)
            {
                this.onRightAnswer();
            }
        }

        private void WrongAnswer()
        {
            PRIVARADebug.Log(LogLevel.Debug, "Wrong answer");
            if (this.onWrongAnswer != null)
            {
                this.onWrongAnswer();
            }
        }
    }
}
