/*
 * Generates a random six-character lowercase hex serial that is not already in the given set,
 * drawing again until one is free.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvinia.TraceNetCloud.Domain.Helpers
{
    public class VirtualBridgeHelper
    {
        public static string GetNewSerialNumber(HashSet<string> existing)
        {
            var random = new Random();
            var chars = "0123456789abcdef";
            var newBridge = new string(Enumerable.Repeat(chars, 6).Select(s => s[random.Next(s.Length)]).ToArray());

            // There are 16^6 = 16,777,216 possible values; the Any check skips the lookup when the
            // set is empty.
            while (existing.Any() && existing.Contains(newBridge.ToLower()))
            {
                //generate new random string
                newBridge = new string(Enumerable.Repeat(chars, 6).Select(s => s[random.Next(s.Length)]).ToArray());
            }

            return newBridge;
        }
    }
}
