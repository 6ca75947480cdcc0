/*
 * Store UI contract: it opens with a trigger string and raises Closed and Purchased.
 */
using System;

namespace ColorGarden
{
    public interface IPurchaseStoreUI
    {
        event Action Closed;
        event Action Purchased;

        void Open(string triggeredBy);
    }
}
