// Stand-ins for the game platform's sign-in and payment services, which cannot be had here.
// Sign-in signs in the machine's current user. Payment answers unpaid; only a test's own call
// may make it answer paid.
using System;

namespace GamePlatform
{
    public class SignInResult
    {
        public string account;
        public string userId;
        public string token;
    }

    public static class SignInService
    {
        /// <summary>
        /// Signs in the current user of this machine, with a new random token each time.
        /// </summary>
        public static SignInResult Login()
        {
            return new SignInResult { account = Environment.UserName, userId = Environment.UserName, token = Guid.NewGuid().ToString("N") };
        }
    }

    public static class PaymentService
    {
        private static bool paid = false;

        /// <summary>
        /// For tests only: makes the next payments answer paid or unpaid.
        /// </summary>
        public static void AnswerPaidForTests(bool answerPaid)
        {
            paid = answerPaid;
        }

        /// <summary>
        /// Takes the order's payData and answers whether it was paid.
        /// </summary>
        public static bool Pay(string payData)
        {
            return paid;
        }
    }
}
