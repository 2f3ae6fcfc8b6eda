/*
 * Holds one parsed function: its name, body text, and each parameter's position.
 */
using System.Collections.Generic;

namespace HerbertEditor
{
    public class Function
    {
        public char name;
        public string code;
        public Dictionary<char, int> args = new Dictionary<char, int>();
    }
}
