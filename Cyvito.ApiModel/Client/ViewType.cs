/*
 * Four-member enum; None is zero, which is what an unset field holds.
 */
namespace Cyvito.ApiModel.Client
{
    public enum ViewType
    {
        None = 0,
        Number = 1,
        NumberExpire = 2,
        SeriesNumber = 3,
    }
}
