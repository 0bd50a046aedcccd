/*
 * Holds one notification's text, optional icon and type, plus the timer FlashService attaches
 * while it is shown; each instance gets a fresh Guid id.
 */
using System;
using System.Threading;
namespace BraneTec.Shared.Web.Common.Flashes
{
    public class Flash
    {
        public string text;
        public string icon;
        public FlashTypes type;
        public PeriodicTimer timer = null;
        public Guid id;

        public Flash(string text, FlashTypes type, string? icon = null)
        {
            this.text = text;
            this.type = type;
            this.icon = icon;
            id = Guid.NewGuid();
        }
    }
}
