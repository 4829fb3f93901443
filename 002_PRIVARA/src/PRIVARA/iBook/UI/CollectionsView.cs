/*
 * View models describe a loot collection screen. Each item has an icon and a collected flag. Each
 * collection has a completion entry with progress text, complete and synched flags, and a sync
 * command. The screen holds both lists, an all-synced flag, a feather count and a help command.
 * CollectionsView rebuilds both lists from the current reader's loot each time its UI object is
 * enabled and on every ItemsSyncedEvent. Items from all collections go into one flat list, while
 * completion entries come one per collection in the same order. In a debug build with
 * isTestEnabled it fills both lists with random test data instead.
 */
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnityUISystem.Core;
using System.Collections.Generic;
using UnityEngine;

namespace PRIVARA.iBook.UI
{
    public class CollectionItemViewModel : EZData.Context
    {
        private readonly EZData.Property<bool> _privateIsCollectedProperty = new EZData.Property<bool>();
        private readonly EZData.Property<string> _privateIconProperty = new EZData.Property<string>();

        public EZData.Property<bool> IsCollectedProperty { get { return _privateIsCollectedProperty; } }
        public bool IsCollected { get { return IsCollectedProperty.GetValue(); } set { IsCollectedProperty.SetValue(value); } }

        public EZData.Property<string> IconProperty { get { return _privateIconProperty; } }
        public string Icon { get { return IconProperty.GetValue(); } set { IconProperty.SetValue(value); } }
    }

    public class CollectionCompletionViewModel : EZData.Context
    {
        /// <summary>
        /// Assigned per entry by AddCompletionModel. Test entries leave it unset, so Synch does
        /// nothing for them.
        /// </summary>
        public System.Action onSynch;

        private readonly EZData.Property<string> _privateCompletionProgressProperty = new EZData.Property<string>();
        private readonly EZData.Property<bool> _privateIsCompleteProperty = new EZData.Property<bool>();
        private readonly EZData.Property<bool> _privateIsSynchedProperty = new EZData.Property<bool>();

        public EZData.Property<string> CompletionProgressProperty { get { return _privateCompletionProgressProperty; } }
        public string CompletionProgress { get { return CompletionProgressProperty.GetValue(); } set { CompletionProgressProperty.SetValue(value); } }

        public EZData.Property<bool> IsCompleteProperty { get { return _privateIsCompleteProperty; } }
        public bool IsComplete { get { return IsCompleteProperty.GetValue(); } set { IsCompleteProperty.SetValue(value); } }

        public EZData.Property<bool> IsSynchedProperty { get { return _privateIsSynchedProperty; } }
        public bool IsSynched { get { return IsSynchedProperty.GetValue(); } set { IsSynchedProperty.SetValue(value); } }

        public void Synch()
        {
            onSynch?.Invoke();
        }
    }

    public class CollectionsViewModel : EZData.Context
    {
        public System.Action onHelp;

        private readonly EZData.Collection<CollectionItemViewModel> _privateItemsCollection = new EZData.Collection<CollectionItemViewModel>(false);
        private readonly EZData.Collection<CollectionCompletionViewModel> _privateCompletionCollection = new EZData.Collection<CollectionCompletionViewModel>(false);
        private readonly EZData.Property<bool> _allSynced = new EZData.Property<bool>();
        private readonly EZData.Property<string> _privateFeatherCountProperty = new EZData.Property<string>();

        public EZData.Collection<CollectionItemViewModel> ItemsCollection { get { return _privateItemsCollection; } }
        public EZData.Collection<CollectionCompletionViewModel> CompletionCollection { get { return _privateCompletionCollection; } }

        public EZData.Property<bool> AllSyncedProperty { get { return _allSynced; } }
        public bool AllSynced { get { return AllSyncedProperty.GetValue(); } set { AllSyncedProperty.SetValue(value); } }

        public EZData.Property<string> FeatherCountProperty { get { return _privateFeatherCountProperty; } }
        public string FeatherCount { get { return FeatherCountProperty.GetValue(); } set { FeatherCountProperty.SetValue(value); } }

        public void Help()
        {
            onHelp?.Invoke();
        }
    }
    public class CollectionsView : UIView<CollectionsViewModel>
    {
        public bool isTestEnabled = false;

        protected override void Start()
        {
            base.Start();

            if (isTestEnabled && Debug.isDebugBuild)
            {
                InitTestValues();
            }
            else
            {
                this.AddListener<ItemsSyncedEvent>(CollectionSynced);

                UIObject.OnUISystemObjectEnabled += (UISystemObject uiObject) =>
                {
                    InitCollection();
                };
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            this.RemoveListener<ItemsSyncedEvent>(CollectionSynced);
        }

        void CollectionSynced(System.Object sender, BaseEvent receivedevent)
        {
            InitCollection();
        }

        void InitCollection()
        {
            // Both lists are cleared first because this runs on every enable and every sync event,
            // and each run must replace the previous contents rather than append to them.
            ViewModel.ItemsCollection.Clear();
            ViewModel.CompletionCollection.Clear();

            bool isAllSynced = true;
            // Maps each collection type to its default items. Each looted type is removed below
            // once handled, so after the loop only types the reader has no loot for remain.
            var lootItemDefaultCollections = ReaderManager.CurrentReader.LootCollections.GetDefaultItems();

            foreach (LootCollection lootItemCollection in ReaderManager.CurrentReader.LootCollections.LootedItems)
            {
                int nCompletionProcess = 0;
                List<string> lootGainedIcon = new List<string>();
                foreach (LootItemDataCollection lootItemData in lootItemCollection.data.lootItemData)
                {
                    // Only items flagged IsWhatCollectorWants are shown as gained and counted
                    // toward progress. Other looted items are skipped entirely.
                    if (!lootItemData.data.IsWhatCollectorWants)
                    {
                        continue;
                    }

                    bool isCollected = true;
                    AddCollectionItemModel(lootItemData.data.MenuIconName, isCollected);
                    nCompletionProcess++;
                    lootGainedIcon.Add(lootItemData.data.MenuIconName);
                }

                var defaultItem = lootItemDefaultCollections[lootItemCollection.type];
                // Completion compares counts only. With 5 default items and 5 wanted items gained,
                // isCompleted is true and the missing-item pass below is skipped.
                bool isCompleted = lootGainedIcon.Count == defaultItem.Length;

                if (!isCompleted)
                {
                    // For an incomplete collection, each default item whose icon was not gained is
                    // appended after the gained ones. With defaults A, B, C, D and A and C gained,
                    // the items are A and C, then B and D.
                    foreach (var lootItemData in defaultItem)
                    {
                        if (lootGainedIcon.Contains(lootItemData.MenuIconName))
                        {
                            continue;
                        }
                        // Missing items take the collection's IsSynced flag as their collected
                        // state, so in a synced collection they also show as collected.
                        bool isCollected = lootItemCollection.data.IsSynced;
                        AddCollectionItemModel(lootItemData.MenuIconName, isCollected);
                    }
                }

                // A single unsynced looted collection makes AllSynced false. Collections without
                // loot, handled below, never affect it.
                if(!lootItemCollection.data.IsSynced)
                {
                    isAllSynced = false;
                }

                // nCompletionProcess equals lootGainedIcon.Count, so gaining 2 wanted items gives
                // the progress text "2".
                AddCompletionModel(isCompleted, lootItemCollection.data.IsSynced, nCompletionProcess);

                lootItemDefaultCollections.Remove(lootItemCollection.type);
            }

            // Collections the reader has no loot for get all their default items uncollected and a
            // completion entry of "0", neither complete nor synched.
            foreach (var lootItemDefaultCollection in lootItemDefaultCollections)
            {
                foreach (var lootItemData in lootItemDefaultCollection.Value)
                {
                    AddCollectionItemModel(lootItemData.MenuIconName, false);
                }

                AddCompletionModel(false, false, 0);
            }

            ViewModel.FeatherCount = ReaderManager.CurrentReader.LootCollections.Credits.ToString();
            ViewModel.AllSynced = isAllSynced;
        }

        void AddCollectionItemModel(string iconName, bool isCollected)
        {
            var viewModel = new CollectionItemViewModel
            {
                Icon = iconName,
                IsCollected = isCollected
            };
            ViewModel.ItemsCollection.Add(viewModel);
        }

        void AddCompletionModel(bool isComplete, bool isSynched, int completionProgress)
        {
            var viewModel = new CollectionCompletionViewModel
            {
                CompletionProgress = completionProgress.ToString(),
                IsComplete = isComplete,
                IsSynched = isSynched,
                onSynch = () => ReaderManager.CurrentReader.SyncCollections(null, response => PRIVARADebug.Log(LogLevel.Warning, response.Message))
            };
            ViewModel.CompletionCollection.Add(viewModel);
        }

        /// <summary>
        /// Test data: 20 items made of four repeats of the same 5 icons, and 4 completion entries
        /// with fixed progress text, the first one empty.
        /// </summary>
        void InitTestValues()
        {
            DebugAddItem("Loot_ball");
            DebugAddItem("Loot_book");
            DebugAddItem("Loot_bubble");
            DebugAddItem("Loot_bug1");
            DebugAddItem("Loot_bug2");

            DebugAddItem("Loot_ball");
            DebugAddItem("Loot_book");
            DebugAddItem("Loot_bubble");
            DebugAddItem("Loot_bug1");
            DebugAddItem("Loot_bug2");

            DebugAddItem("Loot_ball");
            DebugAddItem("Loot_book");
            DebugAddItem("Loot_bubble");
            DebugAddItem("Loot_bug1");
            DebugAddItem("Loot_bug2");

            DebugAddItem("Loot_ball");
            DebugAddItem("Loot_book");
            DebugAddItem("Loot_bubble");
            DebugAddItem("Loot_bug1");
            DebugAddItem("Loot_bug2");

            DebugAddCompletion(string.Empty);
            DebugAddCompletion("2");
            DebugAddCompletion("3");
            DebugAddCompletion("4");

            ViewModel.FeatherCount = "4";
            ViewModel.AllSynced = true;
        }

        void DebugAddItem(string icon)
        {
            var viewModel = new CollectionItemViewModel
            {
                Icon = icon,
                IsCollected = UnityEngine.Random.Range(0, 100) > 50
            };
            ViewModel.ItemsCollection.Add(viewModel);
        }

        void DebugAddCompletion(string completion)
        {
            // One random value drives both flags, and since above 75 implies above 50, a synched
            // test entry is always also complete.
            int random = UnityEngine.Random.Range(0, 100);
            var viewModel = new CollectionCompletionViewModel
            {
                CompletionProgress = completion,
                IsComplete = random > 50,
                IsSynched = random > 75
            };
            ViewModel.CompletionCollection.Add(viewModel);
        }
    }
}
