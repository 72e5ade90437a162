// Stand-in for the DSkin library (not served): written from this project's callers only.
namespace DSkin
{
    /// <summary>Whether a DSkinForm draws its caption text.</summary>
    public enum TextShowModes
    {
        None,
        Normal
    }
}

namespace DSkin.Common
{
    /// <summary>Which corners of a DSkinForm are rounded by its Radius.</summary>
    public enum RoundStyle
    {
        None,
        All
    }
}
