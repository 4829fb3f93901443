/*
 * Twenty loot kinds numbered 0 to 19, with Undefined last at 20.
 */
namespace PRIVARA.iBook
{
	public enum LootType
	{
		Donut,
		Cake,
		Lollipop,
		FishLunch,
		Fish,
		Bug1,
		Bug2,
		Flower,
		WaterLilly,
		Leaf,
		MusicNote,
		Book,
		Lightning,
		Bubble,
		Wizoo,
		Hat,
		Sunglasses,
		Ball,
		Fossil,
		KlonkPart,

		Undefined
	}
}
