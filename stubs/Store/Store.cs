// Stand-in for the billing store (not rebuilt): every purchase is answered "not paid", unless a test has set
// StoreService.AnswerPaidForTests itself. Each request is recorded in StoreService.Purchases.
using System;
using System.Collections.Generic;

namespace Store
{
    public static class StoreService
    {
        /// <summary>Only a test's own code may set this; the game and the host never do.</summary>
        public static bool AnswerPaidForTests;

        /// <summary>The product ids asked for, in order.</summary>
        public static readonly List<string> Purchases = new List<string>();

        /// <summary>Answers at once through onResult: true only when AnswerPaidForTests is set.</summary>
        public static void Purchase(string productId, Action<bool> onResult)
        {
            Purchases.Add(productId);
            bool paid = AnswerPaidForTests;
            Console.WriteLine("[Store] Purchase " + productId + ": " + (paid ? "paid" : "not paid"));
            if (onResult != null)
            {
                onResult(paid);
            }
        }
    }
}
