/*
 * Holds the bindable state of the parental-gate screen: the question text and the labels of three
 * answer buttons. The three select methods and Close let a bound button press reach whatever
 * action the view assigned. ParentalGateDialogView fills the texts and, when placing the right
 * answer, replaces all three select actions at once, so each press ends up in its right-answer or
 * wrong-answer handler.
 */
using EZData;
using System;

namespace PRIVARA.iBook.UI
{
    public class ParentalGateViewModel : Context
    {
        /// <summary>
        /// The dialog view overwrites these with plain assignment, not +=, so each select action
        /// holds exactly one handler after setup.
        /// </summary>
        public Action onSelectFirstAnswer;

        public Action onSelectSecondAnswer;

        public Action onSelectThirdAnswer;

        public Action onClose;

        /// <summary>
        /// Each string is stored in an EZData Property. The Property getter serves binding and
        /// change events, and the string wrapper reads and writes through it.
        /// </summary>
        private readonly Property<string> _privateQuestionProperty = new Property<string>();
        public Property<String> QuestionProperty
        {
            get
            {
                return this._privateQuestionProperty;
            }
        }
        public String Question
        {
            get
            {
                return this.QuestionProperty.GetValue();
            }

            set
            {
                this.QuestionProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateFirstAnswerProperty = new Property<string>();
        public Property<String> FirstAnswerProperty
        {
            get
            {
                return this._privateFirstAnswerProperty;
            }
        }
        public String FirstAnswer
        {
            get
            {
                return this.FirstAnswerProperty.GetValue();
            }

            set
            {
                this.FirstAnswerProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateSecondAnswerProperty = new Property<string>();
        public Property<String> SecondAnswerProperty
        {
            get
            {
                return this._privateSecondAnswerProperty;
            }
        }
        public String SecondAnswer
        {
            get
            {
                return this.SecondAnswerProperty.GetValue();
            }

            set
            {
                this.SecondAnswerProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateThirdAnswerProperty = new Property<string>();
        public Property<String> ThirdAnswerProperty
        {
            get
            {
                return this._privateThirdAnswerProperty;
            }
        }
        public String ThirdAnswer
        {
            get
            {
                return this.ThirdAnswerProperty.GetValue();
            }

            set
            {
                this.ThirdAnswerProperty.SetValue(value);
            }
        }

        /// <summary>
        /// When no action is assigned, as before the view has set up a question, the press does
        /// nothing.
        /// </summary>
        public void SelectFirstAnswer()
        {
            if (onSelectFirstAnswer != null)
            {
                onSelectFirstAnswer();
            }
        }

        public void SelectSecondAnswer()
        {
            if (onSelectSecondAnswer != null)
            {
                onSelectSecondAnswer();
            }
        }

        public void SelectThirdAnswer()
        {
            if (onSelectThirdAnswer != null)
            {
                onSelectThirdAnswer();
            }
        }

        /// <summary>
        /// Close works the same way and forwards to onClose only when one is set.
        /// </summary>
        public void Close()
        {
            if (onClose != null)
            {
                onClose();
            }
        }


    }
}
