/*
 * Sets the status bar colour from a string whose format implementations define.
 */
namespace Cyvito.Services
{
    public interface IStatusBarColor
    {
        void SetStatusBarColor(string color);
    }
}
