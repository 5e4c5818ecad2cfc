/*
 * Parses JSON text from native calls into managed values in one recursive-descent pass.
 * _Deserialize builds a Reader that holds the text and a single cursor, _pos, which every helper
 * reads and advances. ReadDocument reads one value and then lets only whitespace follow it.
 * ReadValue picks a reader from the first non-space character. Objects carrying "__uuid" go
 * through WrapperType and _ObjectCache instead of being returned as dictionaries. Bad input throws
 * FormatException, which carries the cursor position when Error raises it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using U3DXT.iOS.Native.Foundation;

namespace U3DXT.iOS.Native.Internals
{
    /// <summary>
    /// Reads the JSON that native code returns.
    /// </summary>
    public static class _Serializer
    {
        /// <summary>
        /// Strings, numbers (double), booleans and null come back as themselves, arrays as object[],
        /// objects as Dictionary&lt;string, object&gt;, and a native object written as
        /// {"__uuid":"id","__type":"UIWindow"} as its _ObjectCache wrapper.
        /// </summary>
        /// <exception cref="System.FormatException">The json string is in the incorrect format.</exception>
        public static object _Deserialize(string json)
        {
            // Each call gets a new Reader, so no two calls share a cursor.
            return new Reader(json).ReadDocument();
        }

        // The wrapper class named by native code, or NSObject for a class this library does not wrap.
        private static Type WrapperType(string name)
        {
            // Scans every type of the wrapper assembly on each call and matches the simple name
            // only, so the first match returned by GetTypes wins.
            foreach (Type type in typeof(_IosBaseClass).Assembly.GetTypes())
            {
                if (type.Name == name && typeof(_IosBaseClass).IsAssignableFrom(type))
                {
                    return type;
                }
            }
            // A null __type, or one naming no wrapper class, ends here, because no type name
            // equals null.
            return typeof(NSObject);
        }

        private sealed class Reader
        {
            private readonly string _json;
            private int _pos;

            public Reader(string json)
            {
                // A null json reads as empty, so it fails at Peek with "Bad JSON at character 0"
                // rather than throwing a NullReferenceException.
                _json = json ?? "";
            }

            public object ReadDocument()
            {
                object value = ReadValue();
                SkipSpace();
                // Rejects trailing text: for "1 2" the value ends at 1, spaces are skipped to 2,
                // and 2 is not the length 3.
                if (_pos != _json.Length)
                {
                    throw Error();
                }
                return value;
            }

            private object ReadValue()
            {
                SkipSpace();
                // Peek throws at the end of input, so empty or whitespace-only text fails. Any
                // character with no case here goes to ReadNumber, which rejects it.
                switch (Peek())
                {
                    case '{': return ReadObject();
                    case '[': return ReadArray();
                    case '"': return ReadString();
                    // Expect checks the whole word, so a cut-off value such as "tru" fails.
                    case 't': Expect("true"); return true;
                    case 'f': Expect("false"); return false;
                    case 'n': Expect("null"); return null;
                    default: return ReadNumber();
                }
            }

            private object ReadObject()
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                // Consumes the '{' that ReadValue only peeked at.
                _pos++;
                // Handles both "{}" and "{ }" before any key is read.
                if (!Skip('}'))
                {
                    do
                    {
                        // Keys must be quoted strings. A trailing comma, as in {"a":1,}, fails
                        // here on the '}'.
                        string key = ReadString();
                        Expect(":");
                        // For a duplicate key, the last value wins.
                        dict[key] = ReadValue();
                    } while (Skip(','));
                    Expect("}");
                }
                object uuid, type;
                // Only an object with "__uuid" becomes a wrapper. Its other keys are dropped.
                if (!dict.TryGetValue("__uuid", out uuid))
                {
                    return dict;
                }
                dict.TryGetValue("__type", out type);
                // A non-string __uuid becomes null through "as", and _Create returns null for it,
                // so {"__uuid":5} yields null.
                return _ObjectCache._Create(WrapperType(type as string), uuid as string);
            }

            private object[] ReadArray()
            {
                List<object> list = new List<object>();
                _pos++;
                if (!Skip(']'))
                {
                    do
                    {
                        list.Add(ReadValue());
                    } while (Skip(','));
                    Expect("]");
                }
                return list.ToArray();
            }

            private string ReadString()
            {
                StringBuilder sb = new StringBuilder();
                Expect("\"");
                // Next throws at the end of input, so an unterminated string fails instead of
                // looping. Raw control characters are kept as they are.
                for (char c = Next(); c != '"'; c = Next())
                {
                    if (c == '\\')
                    {
                        c = Next();
                        switch (c)
                        {
                            case 'b': c = '\b'; break;
                            case 'f': c = '\f'; break;
                            case 'n': c = '\n'; break;
                            case 'r': c = '\r'; break;
                            case 't': c = '\t'; break;
                            case 'u':
                                if (_pos + 4 > _json.Length)
                                {
                                    throw Error();
                                }
                                c = (char)int.Parse(_json.Substring(_pos, 4), NumberStyles.AllowHexSpecifier);
                                _pos += 4;
                                break;
                            // These escapes keep the character that follows the backslash.
                            case '"': case '\\': case '/': break;
                            default: throw Error();
                        }
                    }
                    sb.Append(c);
                }
                return sb.ToString();
            }

            private double ReadNumber()
            {
                int start = _pos;
                // Takes the longest run of number characters and leaves checking to double.Parse.
                // "1.5e3" gives 1500, while "1-2" throws from double.Parse with no position.
                // InvariantCulture keeps '.' as the decimal point in every locale.
                while (_pos < _json.Length && "+-.eE0123456789".IndexOf(_json[_pos]) >= 0)
                {
                    _pos++;
                }
                // An empty run means the value starts with no JSON character, as in "x".
                if (_pos == start)
                {
                    throw Error();
                }
                return double.Parse(_json.Substring(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
            }

            private void SkipSpace()
            {
                while (_pos < _json.Length && char.IsWhiteSpace(_json[_pos]))
                {
                    _pos++;
                }
            }

            /// <summary>
            /// Skips whitespace, then consumes the character only when it matches.
            /// </summary>
            private bool Skip(char c)
            {
                SkipSpace();
                if (_pos < _json.Length && _json[_pos] == c)
                {
                    _pos++;
                    return true;
                }
                return false;
            }

            private void Expect(string s)
            {
                SkipSpace();
                // The whole literal must appear at the cursor after whitespace; a partial match
                // moves nothing.
                if (string.CompareOrdinal(_json, _pos, s, 0, s.Length) != 0)
                {
                    throw Error();
                }
                _pos += s.Length;
            }

            private char Peek()
            {
                if (_pos >= _json.Length)
                {
                    throw Error();
                }
                return _json[_pos];
            }

            private char Next()
            {
                char c = Peek();
                _pos++;
                return c;
            }

            private FormatException Error()
            {
                // The position is where the cursor stopped, which can be past the character at
                // fault.
                return new FormatException("Bad JSON at character " + _pos + ".");
            }
        }
    }
}
