using System;

namespace MeasureOrderEntryService
{
    /// <summary>
    /// Method is used to qualify methods in MessageHandlers, restricting the methods the end point reflection is able to call.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class MessageHandlerMethod : Attribute
    {
        /// <summary>
        /// Carries no data; only its presence on a method has any effect.
        /// </summary>
        public MessageHandlerMethod()
            : base() { }
    }
}
