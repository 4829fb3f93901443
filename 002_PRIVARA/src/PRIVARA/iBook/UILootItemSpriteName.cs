/*
 * Sprite names are alphabetical and follow None, so their numbers don't match LootType; for
 * example Loot_donut is 7 while LootType.Donut is 0.
 */
namespace PRIVARA.iBook
{
	public enum UILootItemSpriteName
	{
		None,
		Loot_ball,
		Loot_book,
		Loot_bubble,
		Loot_bug1,
		Loot_bug2,
		Loot_cake,
		Loot_donut,
		Loot_fish,
		Loot_fishLunch,
		Loot_flower,
		Loot_fossil,
		Loot_hat,
		Loot_klonkPart,
		Loot_leaf,
		Loot_lightning,
		Loot_lollipop,
		Loot_musicNote,
		Loot_sunglasses,
		Loot_waterlilly,
		Loot_wizoo
	}
}
