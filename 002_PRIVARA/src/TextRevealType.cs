/*
 * Draws two IMGUI buttons in the bottom-right corner of the screen, and only while
 * CheatKey.showGUI is set. The first button switches the current reader's IsOriginalVersion
 * setting between original and easy reading, and its label shows the mode in effect. The second
 * calls CollectLoot twenty times with the fixed keys "a" to "t", one item per loot type. Fifteen
 * of these items are split evenly over the Magic, LostAndFound and ScienceAndNature collection
 * types, and five leave the collection type unset. Both buttons act on
 * ReaderManager.CurrentReader, which is looked up again on every GUI pass.
 */
using UnityEngine;


public class TextRevealType : MonoBehaviour {

    /// <summary>
    /// Unity may call OnGUI several times per frame, and each call both draws the buttons and
    /// handles clicks on them.
    /// </summary>
    void OnGUI()
    {
        // Returning early hides both buttons and also disables their actions.
        if(!CheatKey.showGUI)
            return;

		// currentType is worked out from the setting on every call rather than stored, so the
		// label follows the reader's setting; IsOriginalVersion true shows "OriginalRead".
		TextRevealReadMode currentType  = PRIVARA.iBook.ReaderManager.CurrentReader.Settings.IsOriginalVersion ? TextRevealReadMode.OriginalRead : TextRevealReadMode.EasyRead;
        // The button is 200x50, placed 200 px in from the right edge and 50 px up from the bottom;
        // GUI.Button returns true on the pass where it is clicked.
        if (GUI.Button(new Rect(Screen.width - 200, Screen.height - 50, 200, 50), "Showing in: " + string.Format("{0}", currentType.ToString())))
        {
            // This flips only the local copy, which takes effect once it is written back to the
            // settings below.
            if (currentType == TextRevealReadMode.OriginalRead)
                currentType = TextRevealReadMode.EasyRead;
            else
                currentType = TextRevealReadMode.OriginalRead;

			// The new mode is turned back into the boolean; EasyRead gives false.
			bool isOriginalVersion = (currentType == TextRevealReadMode.OriginalRead)? true : false;
			PRIVARA.iBook.ReaderManager.CurrentReader.Settings.IsOriginalVersion = isOriginalVersion;
        }

        // The second button sits directly above the first, 100 px up from the bottom.
        if (GUI.Button(new Rect(Screen.width - 200, Screen.height - 100, 200, 50), "Collect all loot"))
        {
            PRIVARA.iBook.Reader reader = PRIVARA.iBook.ReaderManager.CurrentReader;
            // Every click repeats all twenty calls with the same keys "a" to "t", and each call
            // passes IsWhatCollectorWants set to true.
            reader.LootCollections.CollectLoot("a", new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Book, TypeOfCollection = PRIVARA.iBook.CollectionType.Magic });
            reader.LootCollections.CollectLoot("b",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Lightning, TypeOfCollection = PRIVARA.iBook.CollectionType.Magic });
            reader.LootCollections.CollectLoot("c",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.MusicNote, TypeOfCollection = PRIVARA.iBook.CollectionType.Magic });
            reader.LootCollections.CollectLoot("d",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Wizoo, TypeOfCollection = PRIVARA.iBook.CollectionType.Magic });
            reader.LootCollections.CollectLoot("e",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Bubble, TypeOfCollection = PRIVARA.iBook.CollectionType.Magic });

            reader.LootCollections.CollectLoot("f", new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.KlonkPart, TypeOfCollection = PRIVARA.iBook.CollectionType.LostAndFound });
            reader.LootCollections.CollectLoot("g",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Fossil, TypeOfCollection = PRIVARA.iBook.CollectionType.LostAndFound });
            reader.LootCollections.CollectLoot("h",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Ball, TypeOfCollection = PRIVARA.iBook.CollectionType.LostAndFound });
            reader.LootCollections.CollectLoot("i",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Hat, TypeOfCollection = PRIVARA.iBook.CollectionType.LostAndFound });
            reader.LootCollections.CollectLoot("j",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Sunglasses, TypeOfCollection = PRIVARA.iBook.CollectionType.LostAndFound });

            reader.LootCollections.CollectLoot("k",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Bug1, TypeOfCollection = PRIVARA.iBook.CollectionType.ScienceAndNature });
            reader.LootCollections.CollectLoot("l",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Bug2, TypeOfCollection = PRIVARA.iBook.CollectionType.ScienceAndNature });
            reader.LootCollections.CollectLoot("m",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.WaterLilly, TypeOfCollection = PRIVARA.iBook.CollectionType.ScienceAndNature });
            reader.LootCollections.CollectLoot("n",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Flower, TypeOfCollection = PRIVARA.iBook.CollectionType.ScienceAndNature });
            reader.LootCollections.CollectLoot("o",new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Leaf, TypeOfCollection = PRIVARA.iBook.CollectionType.ScienceAndNature });

            // From here on the items don't set TypeOfCollection in their initializers, so it is
            // left to LootItemData's own initialization.
            reader.LootCollections.CollectLoot("p", new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Cake });
            // This is the only entry that passes its loot type to the constructor instead of
            // setting lootType.
            reader.LootCollections.CollectLoot("q", new PRIVARA.iBook.LootItemData(PRIVARA.iBook.LootType.Donut) { IsWhatCollectorWants = true });
            reader.LootCollections.CollectLoot("r", new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Fish });
            reader.LootCollections.CollectLoot("s", new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.FishLunch });
            reader.LootCollections.CollectLoot("t", new PRIVARA.iBook.LootItemData() { IsWhatCollectorWants = true, lootType = PRIVARA.iBook.LootType.Lollipop });
        }
    }
}
