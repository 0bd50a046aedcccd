/*
 * FlashTypes lists five flash kinds, and IFlashService exposes a Flash list with an OnChange event
 * plus add and remove methods.
 */
using System;
using System.Collections.Generic;

namespace BraneTec.Shared.Web.Common.Flashes
{
    public enum FlashTypes
    {
        INFO,
        WARNING,
        DANGER,
        SUCCESS,
        LOADING
    }
    public interface IFlashService
    {
        // Events
        event Action OnChange;

        // Properties
        List<Flash> Flashes { get; }

        // Methods
        void AddFlash(Flash flash);
        void RemoveFlash(Flash flash);
        /// <summary>
        /// The message is optional and defaults to null.
        /// </summary>
        void AddLoadingFlash(string? LoadingMessage = null);
        void RemoveLoadingFlashes();

    }
}
