// The extension forms of Util's helpers that LobbyMessage calls (action.trigger(), text.toNewLine(), list.toList<T>()).
using System;
using System.Collections.Generic;

namespace CustomData
{
    public static class Extensions
    {
        public static void trigger(this Action action)
        {
            Util.trigger(action);
        }

        public static string toNewLine(this string text)
        {
            return Util.toNewLine(text);
        }

        public static List<T> toList<T>(this IEnumerable<T> source)
        {
            return Util.toList(source);
        }
    }
}
