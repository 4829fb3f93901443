/*
 * Flyer events start at 1, so ObstacleDamage is 8 and 0 has no member.
 */
namespace PRIVARA.iBook.BI
{
	public enum SilverWingFlyerEvent
	{
		CoinCollected = 1,
		ComboCollected,
		ShieldPowerupCollected,
		HealthPowerupCollected,
		SpecialPowerupCollected,
		SpylingDestroyed,
		SpylingDamage,
		ObstacleDamage
	}
}
