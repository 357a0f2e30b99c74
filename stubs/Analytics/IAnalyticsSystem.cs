// Stand-in for the analytics service library: the service is not rebuilt. DIContainer only names
// the interface (its FlurryService returns null), so it stays empty.
namespace Chimera.Library.Components.Interfaces
{
	public interface IAnalyticsSystem
	{
	}
}
