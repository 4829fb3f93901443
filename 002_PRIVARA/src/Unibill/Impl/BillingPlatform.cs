/*
 * Five stores, numbered from GooglePlay (0) to WindowsPhone8 (4).
 */
namespace Unibill.Impl
{
	public enum BillingPlatform
	{
		GooglePlay,
		AmazonAppstore,
		AppleAppStore,
		MacAppStore,
		WindowsPhone8
	}
}
