/*
 * Stores collected loot grouped by collection type. Each group is a LootCollection whose
 * LootTypeData holds a list of name and item entries. CollectLoot is the public entry point: it
 * stores the item through AddLoot and then adds credits, 9 for an item the collector wants and 1
 * for any other item. The indexer and GetLoot look items up by type and name, and both return null
 * when either the group or the name is missing. SetSynced marks a type as synced and creates an
 * empty group for it if none exists. GetDefaultItems builds a new starting catalogue each time it
 * is called.
 */
using System.Collections.Generic;
using PRIVARA.Common.BI;

#pragma warning disable 0219

namespace PRIVARA.iBook
{
	/// <summary>
	/// A class to handle all aggregated loot types and looted items. Also handles adding currency.
	/// </summary>
	public class LootAggregation
	{
		private const int UNWANTED_CURRENCY_INCREMENT = 1;

		private const int WANTED_CURRENCY_INCREMENT = 9;

		/// <summary>
		/// Holds one entry per collection type. AddLoot and SetSynced both search by type before
		/// adding, so this class never adds the same type twice.
		/// </summary>
		private List<LootCollection> _lootedItems;
		/// <summary>
		/// Starts at 0, and within this class only CollectLoot raises it.
		/// </summary>
		public int Credits{ get; set; }
		public int ToIncrement{ get; set; }
		public List<LootCollection> LootedItems
		{
			get
			{
				return _lootedItems;
			}
		}
		public int Count
		{
			get
			{
				return _lootedItems.Count;
			}
		}

		/// <summary>
		/// Does the same lookup as GetLoot but without logging. It returns null when the type has
		/// no group or the name is not in that group.
		/// </summary>
		public LootItemData this[CollectionType typeOfLoot, string itemName]
		{
			get 
			{
				LootCollection lootCollection = _lootedItems.Find(x => x.type == typeOfLoot);
				if (lootCollection != null)
				{
					LootTypeData lootType = lootCollection.data;
					LootItemDataCollection collection;
					if (lootType.ContainsName(itemName, out collection))
					{
						return collection.data;
					}
				}
				return null;
			}
		}

		public LootAggregation()
		{
			Credits = 0;
			ToIncrement = 0;
			_lootedItems = new List<LootCollection>();
		}

		#region Setters
		/// <summary>
		/// Add loot to the aggregation.
		/// </summary>
		/// <param name="itemName">Name of the loot.</param>
		/// <param name="lootItemData">All information of the loot.</param>
		/// <param name="isSynced">If the loot was synced from a server.</param>
		private void AddLoot(string itemName, LootItemData lootItemData, bool isSynced = false)
		{
			UnityEngine.Debug.Log("Added loot");
			LootCollection lootAggregation = _lootedItems.Find(x => x.type == lootItemData.TypeOfCollection);
			//create new loot type
			if (lootAggregation == null)
			{
				// This is the first item of a new type. The group's IsSynced comes from isSynced,
				// which CollectLoot never passes, so it is false here.
				LootTypeData lootType = new LootTypeData
											{
												IsSynced = isSynced,
												lootItemData = new List<LootItemDataCollection>()
											};
				lootType.lootItemData.Add(new LootItemDataCollection{name = itemName, data = lootItemData});
				_lootedItems.Add(new LootCollection {type = lootItemData.TypeOfCollection, data = lootType});
			}
			//add item to loot type
			else
			{
				LootTypeData lootType = lootAggregation.data;
				LootItemDataCollection collection;
				// If the name is already present, its data is replaced, so collecting the same
				// item twice still leaves a single entry. A new name is appended.
				if (lootType.ContainsName(itemName, out collection))
				{
					collection.data = lootItemData;
				}
				else 
				{
					lootType.lootItemData.Add(new LootItemDataCollection{name = itemName, data = lootItemData});
				}

				// The completion check and analytics call happen only in this branch, so the first
				// item of a new type never triggers them. After that, the call is sent again on
				// every later add for which AllCollected is true.
				if (lootType.AllCollected(lootItemData.TypeOfCollection))
				{
					TRCBI.SendCollectionCompleted(lootItemData.TypeOfCollection.ToString(), ReaderManager.CurrentReader.ReaderId);
				}
			}
		}

		#endregion Setters

		#region Getters

		/// <summary>
		/// Logs which level was missing, the group or the item, and then returns null.
		/// </summary>
		public LootItemData GetLoot(string ItemName, CollectionType itemType)
		{
			var lootAggregation = _lootedItems.Find(x => x.type == itemType);
			if (lootAggregation == null)
			{
				UnityEngine.Debug.Log("Collection does not exist");
			}
			else
			{
				var lootType = lootAggregation.data;
				
				LootItemDataCollection collection;
				if (!lootType.ContainsName(ItemName, out collection))
				{
					UnityEngine.Debug.Log("LootItem does not exist");
				}
				else
				{
					return collection.data;
				}
			}
			return null;
		}

		#endregion Getters

		#region Helpers
		
		public void CollectLoot(string itemName, LootItemData item)
		{
			AddLoot(itemName, item);
			// Credits are added after the item is stored. For example, three wanted items and one
			// unwanted item give 3*9+1 = 28.
			Credits += item.IsWhatCollectorWants ? WANTED_CURRENCY_INCREMENT : UNWANTED_CURRENCY_INCREMENT;
		}

		/// <summary>
		/// Get all the defualt loot items that the collector should have available when first playing the game.
		/// </summary>
		/// <returns>The default items.</returns>
		public Dictionary<CollectionType, LootItemData[]> GetDefaultItems()
		{
			// Each of the four groups lists five items, all marked as wanted. Food items set no
			// TypeOfCollection, so they keep the default from the LootItemData constructor, while
			// the other groups set it to match their key. New instances are built on every call.
			return new Dictionary<CollectionType, LootItemData[]>
			{
				{ 
					CollectionType.Food,
					new LootItemData[]
					{
						new LootItemData(LootType.Cake){IsWhatCollectorWants = true},
						new LootItemData(LootType.Donut){IsWhatCollectorWants = true},
						new LootItemData(LootType.Lollipop){IsWhatCollectorWants = true},
						new LootItemData(LootType.FishLunch){IsWhatCollectorWants =true },
						new LootItemData(LootType.Fish){IsWhatCollectorWants = true},
					}
				},
				{
					CollectionType.ScienceAndNature,
					new LootItemData[]
					{
						new LootItemData(LootType.Flower){TypeOfCollection = CollectionType.ScienceAndNature, IsWhatCollectorWants =true }, 
						new LootItemData(LootType.Bug1){TypeOfCollection = CollectionType.ScienceAndNature, IsWhatCollectorWants =true },
						new LootItemData(LootType.WaterLilly){TypeOfCollection = CollectionType.ScienceAndNature, IsWhatCollectorWants =true },
						new LootItemData(LootType.Bug2){TypeOfCollection = CollectionType.ScienceAndNature, IsWhatCollectorWants =true },
						new LootItemData(LootType.Leaf){TypeOfCollection = CollectionType.ScienceAndNature, IsWhatCollectorWants =true }
					}
				},
				{
					CollectionType.Magic,
					new LootItemData[]
					{
						new LootItemData(LootType.MusicNote){TypeOfCollection = CollectionType.Magic, IsWhatCollectorWants =true },
						new LootItemData(LootType.Book){TypeOfCollection = CollectionType.Magic, IsWhatCollectorWants =true },
						new LootItemData(LootType.Lightning){TypeOfCollection = CollectionType.Magic, IsWhatCollectorWants =true },
						new LootItemData(LootType.Bubble){TypeOfCollection = CollectionType.Magic, IsWhatCollectorWants =true },
						new LootItemData(LootType.Wizoo){TypeOfCollection = CollectionType.Magic, IsWhatCollectorWants =true }
					}
				},
				{
					CollectionType.LostAndFound,
					new LootItemData[]
					{
						new LootItemData(LootType.Hat){TypeOfCollection = CollectionType.LostAndFound, IsWhatCollectorWants =true },
						new LootItemData(LootType.Sunglasses){TypeOfCollection = CollectionType.LostAndFound, IsWhatCollectorWants =true },
						new LootItemData(LootType.Ball){TypeOfCollection = CollectionType.LostAndFound, IsWhatCollectorWants =true },
						new LootItemData(LootType.Fossil){TypeOfCollection = CollectionType.LostAndFound, IsWhatCollectorWants =true },
						new LootItemData(LootType.KlonkPart){TypeOfCollection = CollectionType.LostAndFound, IsWhatCollectorWants =true }
					}
				}
			};
		}

		/// <summary>
		/// Sets the type of collection as synced
		/// </summary>
		/// <param name="collectionType">Type of collection to set as synced</param>
		public void SetSynced(CollectionType collectionType)
		{
			var lootAggregation = _lootedItems.Find(x => x.type == collectionType);

			if (lootAggregation != null)
			{
				var lootType = lootAggregation.data;
				lootType.IsSynced = true;
			}
			else
			{
				// Creates an empty synced group so that the flag is kept for a type with nothing
				// collected yet. A later AddLoot for this type goes to the existing-group branch
				// and leaves IsSynced true.
				LootTypeData lootType = new LootTypeData
												{
													IsSynced = true,
													lootItemData = new List<LootItemDataCollection>()
												 };
				_lootedItems.Add(new LootCollection {type = collectionType, data = lootType});
			}
		}
		#endregion Helpers
	}

	/// <summary>
	/// Pairs a collection type with its item data; these are the entries stored in _lootedItems.
	/// </summary>
	public class LootCollection
	{
		public CollectionType type;
		public LootTypeData data;
	}
}
