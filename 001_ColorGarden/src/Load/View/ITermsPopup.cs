/*
 * Declares a terms popup that can be shown or hidden and signals when the terms are approved.
 */
using System;

namespace ColorGarden.Load.View
{
    public interface ITermsPopup
    {
        event Action OnApproved;
        void SetActive(bool value);
    }
}
