using System;

namespace HerbertEditor
{
    //The interpreter should only throw these exceptions.
    public class InterpreterException : Exception
    {
        /// <summary>
        /// Message is the only payload; it is passed unchanged to Exception.
        /// </summary>
        public InterpreterException(string message) : base(message)
        {
        }
    }
}
