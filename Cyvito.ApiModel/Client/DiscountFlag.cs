/*
 * Two-member enum; No is zero, so an unset value reads No.
 */
namespace Cyvito.ApiModel.Client
{
    public enum DiscountFlag
    {
        No = 0,
        Yes = 1,
    }
}
