/*
 * Builds a credits list from the Credits text resource, one row per line of pipe-separated fields.
 * When the UI object is created, LoadFile parses the resource into _creditsRowModels, then
 * FillCreditsData starts a coroutine that waits 0.2 seconds and raises _shouldFillData. The next
 * Update copies each parsed row into the view model's RowCollection and clears the flag, so the
 * rows are added once, after parsing has finished.
 */
using System.Collections;
using System.Collections.Generic;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.UIComponents
{
    public class CreditsView : UIView<CreditsModel>
    {
        private const string TITLE = "Title";
        private const string NAME = "Name";

        private TextAsset _creditsFile;
        private List<CreditsRowModel> _creditsRowModels;
        /// <summary>
        /// Raised by the coroutine and cleared by Update right after the copy, so each raise adds
        /// the rows a single time.
        /// </summary>
        private bool _shouldFillData;

        #region Overridden Methods
        protected override void Awake()
        {
            // Load and fill run when onUIObjectCreate fires, in this order, so the rows are parsed
            // before the delayed fill starts.
            onUIObjectCreate += () =>
            {
                LoadFile();
                FillCreditsData();
            };
        }

        private void FillCreditsData()
        {
            // Wait a bit before filling the data so the scrolling happens correctly.
            StartCoroutine(WaitBeforeFillingData());
        }

        IEnumerator WaitBeforeFillingData()
        {
            yield return new WaitForSeconds(0.2f);
            _shouldFillData = true;
        }

        protected override void Update()
        {
            base.Update();

            if (_shouldFillData)
            {
                foreach (var creditsRowModel in _creditsRowModels)
                {
                    ViewModel.RowCollection.Add(creditsRowModel);
                }

                _shouldFillData = false;
            }
        }
        #endregion

        #region Private Methods
        private void LoadFile()
        {
            // When no TextAsset named Credits is found, the cast gives null, the event is logged
            // and parsing is skipped.
            _creditsFile = Resources.Load("Credits", typeof (TextAsset)) as TextAsset;

            if (_creditsFile == null)
            {
                PRIVARADebug.Log("CreditsView.Start", LogLevel.Info, "Credits file is NULL");
                return;
            }

            ParseCSV(_creditsFile.text);
        }

        private void ParseCSV(string csvText)
        {
            // Splits on the newline character alone, so with Windows line endings each line keeps
            // a trailing carriage return, which stays in its last field.
            string[] lines = csvText.Split("\n"[0]);
            _creditsRowModels = new List<CreditsRowModel>(lines.Length);

            for (int i = 0; i < lines.Length; i++)
            {
                string[] fields = lines[i].Split('|');
                // The field count picks the row. A blank line gives one empty field and becomes a
                // spacer, 'Title|Cast' gives a title row, and 'Name|Ann|Bob' gives a two-name row.
                switch (fields.Length)
                {
                    case 0:
                        AddEmptySpace();
                        break;
                    case 1:
                        AddEmptySpace();
                        break;
                    case 2:
                        if (fields[0] == TITLE)
                        {
                            CreateTitle(fields[1]);
                        }
                        else if (fields[0] == NAME)
                        {
                            CreateSingleNamePrefab(fields[1]);
                        }
                        else
                        {
                            // Unknown keys are only logged, so the line adds no row and leaves no
                            // gap.
                            Debug.Log(string.Format("Length 2. I don't know what to do with {0}", fields[0]));
                        }
                        break;
                    case 3:
                        if (fields[0] == NAME)
                        {
                            CreateTwoNamesPrefab(fields[1], fields[2]);
                        }
                        else
                        {
                            Debug.Log(string.Format("Length 3. I don't know what to do with {0}", fields[0]));
                        }
                        break;
                    default:
                        Debug.Log(string.Format("Length {0}. I don't know what to do with this {1}", fields.Length,
                            fields[0]));
                        break;
                }
            }
        }

        private void CreateTwoNamesPrefab(string name1, string name2)
        {
            _creditsRowModels.Add(new CreditsRowModel { IsTitle = false, Name1 = name1, Name2 = name2 });
        }
        private void CreateSingleNamePrefab(string name1)
        {
            _creditsRowModels.Add(new CreditsRowModel { IsTitle = false, Name1 = name1 });
        }

        private void CreateTitle(string title)
        {
            _creditsRowModels.Add(new CreditsRowModel { IsTitle = true, Name1 = title });
        }

        private void AddEmptySpace()
        {
            // A default row, with IsTitle false and no names, acts as blank space between
            // sections.
            _creditsRowModels.Add(new CreditsRowModel());
        }
        #endregion
    }
}
