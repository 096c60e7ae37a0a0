// Stand-in for the studio SDK's Magic.Wand (opens a store or web page): prints the address.
using System;

namespace Magic
{
    public static class Wand
    {
        public static void OpenGmg(string url)
        {
            Console.WriteLine("[Wand] OpenGmg " + url);
        }
    }
}
