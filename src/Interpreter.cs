/*
 * Expands a small program of named functions into a stream of single-character commands, returning
 * one per Step call. The constructor reads every non-empty line except the last as a function
 * definition and keeps the last line as the main code. Step rewrites the front of the pending
 * code, replacing each call with its body and substituted parameters, until a primitive 's', 'r'
 * or 'l' reaches the front. Runtime failures during parsing or running are rethrown as
 * InterpreterException.
 */
using System;
using System.Collections.Generic;

namespace HerbertEditor
{
    public class Interpreter
    {
        private Dictionary<char, Function> functions;
        private List<char> executionCode;

        /// <summary>
        /// Tracks the recursion depth of Step; once it passes 1000, Step returns '\0' instead of
        /// expanding further.
        /// </summary>
        private int stackPointer;

        public Interpreter(string code)
        {
            try
            {
                // Blank lines are dropped, so the last remaining line is the main code.
                var cs = code.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                functions = new Dictionary<char, Function>();
                for (int i = 0; i < cs.Length - 1; i++)
                {
                    Function function = new Function();
                    function.name = cs[i][0];
                    // A definition reads like a(X,Y):body, with parameter letters at offsets 2, 4,
                    // and so on; the scan stops at ')', so a(X,Y) maps X to 0 and Y to 1.
                    if (cs[i][1] == '(')
                    {
                        for (int j = 0; ; j++)
                        {
                            function.args.Add(cs[i][j * 2 + 2], j);
                            if (cs[i][j * 2 + 3] == ')') break;
                        }
                    }
                    // The body is the text between the first and second ':'.
                    function.code = cs[i].Split(':')[1];
                    functions.Add(function.name, function);
                }
                executionCode = new List<char>(cs[cs.Length - 1].ToCharArray());
            }
            catch (SystemException e)
            {
                // Short lines that index out of range and duplicate function names both end up
                // here.
                throw new InterpreterException("Syntax error: " + e.Message);
            }
        }

        public char Step()
        {
            try
            {
                stackPointer++;
                // '\0' signals the end: no code is left, the pending code exceeds a million
                // characters, or the depth is past 1000.
                if (executionCode.Count == 0 || executionCode.Count > 1000000 || stackPointer > 1000) return '\0';
                var c = executionCode[0];
                executionCode.RemoveAt(0);
                if (c == 's' || c == 'r' || c == 'l') { stackPointer--; return c; }
                // A call without parameters is just the bare name; its body is spliced in front,
                // and Step recurses to reach the next primitive.
                if (functions[c].args.Count == 0)
                {
                    executionCode.InsertRange(0, functions[c].code);
                    c = Step();
                    stackPointer--;
                    return c;
                }
                string s = "";
                // Drops the '(' that follows the name of a function with parameters.
                executionCode.RemoveAt(0);
                List<string> vals = new List<string>();
                int p = 0;
                // Splits the argument list at top-level commas; p counts open parentheses, so in
                // a(b(1),2) the comma inside b(...) stays in the first argument.
                while (true)
                {
                    var l = executionCode[0];
                    if (l == ')')
                    {
                        if (p == 0) { executionCode.RemoveAt(0); break; }
                        p--;
                    }
                    else if (l == '(') p++;
                    else if (l == ',' && p == 0) { vals.Add(s); s = ""; executionCode.RemoveAt(0); continue; }
                    s += l;
                    executionCode.RemoveAt(0);
                }
                vals.Add(s);
                Dictionary<int, string> dict = new Dictionary<int, string>();
                for (int i = 0; i < vals.Count; i++)
                {
                    s = vals[i];
                    // An argument that starts with a digit is evaluated left to right over '+' and
                    // '-': 5-2+1 yields numbers 5, 2 and 1, so n = 5 - 2 + 1 = 4.
                    if (s.Length > 0 && char.IsDigit(s[0]))
                    {
                        int n;
                        if (!int.TryParse(s, out n))
                        {
                            List<int> numbers = new List<int>();
                            foreach (var si in s.Split('+', '-')) numbers.Add(int.Parse(si));
                            n = numbers[0];
                            int ii = 0;
                            foreach (var cc in s)
                            {
                                if (cc == '+') { ii++; n += numbers[ii]; }
                                else if (cc == '-') { ii++; n -= numbers[ii]; }
                            }
                        }
                        // A call with a numeric argument of zero or less produces nothing, and
                        // Step moves on to whatever follows it.
                        if (n <= 0) { c = Step(); stackPointer--; return c; }
                        // Numbers are passed on in evaluated form, so 3-1 is substituted as 2.
                        s = n.ToString();
                    }
                    dict.Add(i, s);
                }
                List<char> codeInsert = new List<char>();
                var function = functions[c];
                for (int i = 0; i < function.code.Length; i++)
                {
                    // Each body character that names a parameter is replaced by that argument's
                    // full text; other characters are copied unchanged.
                    if (function.args.ContainsKey(function.code[i])) codeInsert.AddRange(dict[function.args[function.code[i]]].ToCharArray());
                    else codeInsert.Add(function.code[i]);
                }
                executionCode.InsertRange(0, codeInsert);
                c = Step();
                stackPointer--;
                return c;
            }
            catch (SystemException e)
            {
                throw new InterpreterException("Run error: " + e.Message);
            }
        }
    }
}
