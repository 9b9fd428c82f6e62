// Rewired stand-in: Rewired.Utils.IInternalRefresh, a marker interface (plain stand-in).
namespace Rewired.Utils
{
    public interface IInternalRefresh
    {
    }
}
