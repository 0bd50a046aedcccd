/*
 * Keeps the list of visible flashes and raises OnChange after each change so subscribers can
 * re-render. Every flash enters through AddFlash, which hands it to Timer. Timer attaches a
 * PeriodicTimer, adds the flash, awaits one tick of FlashDurationSeconds and then removes the
 * flash again. Disposing a flash's timer ends that wait early, and the removal that follows finds
 * nothing to remove.
 */
using System;
using System.Collections.Generic;
using System.Threading;
namespace BraneTec.Shared.Web.Common.Flashes
{
    public class FlashService : IFlashService, IDisposable
    {
        private List<Flash> _flashes;
        private readonly FlashOptions _options;

        public FlashService(FlashOptions options)
        {
            _options = options;
            _flashes = new();
        }

        public void Dispose()
        {
            foreach (Flash flash in Flashes)
            {
                flash.timer?.Dispose();
            }
            Flashes = new List<Flash>();
        }

        public event Action OnChange;

        private void NotifyStateChanged() => OnChange?.Invoke();

        public List<Flash> Flashes { get => _flashes; private set => _flashes = value; }

        public void AddLoadingFlash(string? LoadingMessage = null)
        {
            var flash = new Flash(LoadingMessage ?? "Bezig met verwerken...", FlashTypes.LOADING, null);
            AddFlash(flash);
        }

        public void RemoveLoadingFlashes()
        {
            List<Flash> flashesToRemove = new List<Flash>();

            Thread.Sleep(500);

            // Loading flashes are gathered first and removed afterwards, because removing from a
            // List while a foreach runs over it throws.
            foreach (Flash flash in Flashes)
            {
                if (flash.type == FlashTypes.LOADING)
                {
                    flashesToRemove.Add(flash);
                }
            }
            foreach (Flash flashToRemove in flashesToRemove)
            {
                RemoveFlash(flashToRemove);
            }
        }

        public void AddFlash(Flash flash)
        {
            // A flash with the same type and text is dropped along with its timer, so repeating a
            // message restarts its countdown instead of listing it twice. For example, with the
            // default 10 s, repeating a message at 4 s leaves one flash that expires at 14 s.
            Flash flashLookup = Flashes.Find(f => f.type == flash.type && f.text == flash.text);

            if (flashLookup != null)
            {
                flashLookup.timer?.Dispose();
                Flashes.Remove(flashLookup);
            }

            Timer(flash);
        }

        public void RemoveFlash(Flash flash)
        {
            Flashes.Remove(flash);
            NotifyStateChanged();
        }

        protected async void Timer(Flash flash)
        {
            flash.timer = new PeriodicTimer(TimeSpan.FromSeconds(_options.FlashDurationSeconds));
            Flashes.Add(flash);
            NotifyStateChanged();
            await flash.timer.WaitForNextTickAsync();
            Flashes.Remove(flash);
            NotifyStateChanged();
            flash.timer.Dispose();
        }
    }
}
