/*
 * Contract for starting social setup asynchronously, reporting the outcome through a boolean
 * callback.
 */
using System;

namespace Sticky.GameServices
{
    public interface ISocialInitializer
    {
        void Initialize(Action<bool> finishedCallback);
    }
}
