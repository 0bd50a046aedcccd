/*
 * Seconds a flash stays listed before FlashService's timer removes it.
 */
namespace BraneTec.Shared.Web.Common.Flashes
{
    public class FlashOptions
    {
        public int FlashDurationSeconds { get; set; } = 10;
    }
}
