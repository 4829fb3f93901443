/*
 * Exposes a reader's name as one bindable string. The EZData Property serves binding and change
 * notification, and the Name wrapper reads and writes through it.
 */
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.Common.UnityUISystem.UIComponents;
using PRIVARA.iBook;
using UnityEngine;
using EZData;

namespace PRIVARA.iBook.UI
{
    public class ReaderViewModel : Context
    {
        private readonly Property<string> _privateNameProperty = new Property<string>();

        public Property<string> NameProperty
        {
            get
            {
                return this._privateNameProperty;
            }
        }

        public string Name
        {
            get
            {
                return this.NameProperty.GetValue();
            }

            set
            {
                this.NameProperty.SetValue(value);
            }
        }
    }
}
