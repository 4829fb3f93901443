/*
 * An EZData context that exposes a single collection of CreditsRowModel rows. The field is
 * readonly, so RowCollection returns the same instance on every access.
 */
namespace PRIVARA.Common.UnityUISystem.UIComponents
{
    using EZData;

    public class CreditsModel : Context
    {
        private readonly Collection<CreditsRowModel> _privateRowCollection = new Collection<CreditsRowModel>(false);

        public Collection<CreditsRowModel> RowCollection
        {
            get { return _privateRowCollection; }
        }
    }
}
