/*
 * Enum with three members; none is zero, which any unset field holds.
 */
namespace Cyvito.ApiModel.Client
{
    public enum ConfType
    {
        none = 0,
        list = 1,
        service = 2,
    }
}
