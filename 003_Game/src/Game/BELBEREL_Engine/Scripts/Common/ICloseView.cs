/*
 * Contract for anything that raises a parameterless Closed event.
 */
using System;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public interface ICloseView
    {
        event Action Closed;
    }
}
