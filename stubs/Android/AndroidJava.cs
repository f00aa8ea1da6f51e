// Stands in for UnityEngine.AndroidJavaClass, the bridge to the phone's Java classes. There is no
// Java VM: calls do nothing and typed calls answer default(T), except billing ("buyCredits"),
// which answers like the phone's store by sending PaymentFailure(sku) - or, only when a test asked
// for it, PaymentSuccess(sku) - to the object holding PaymentController. Called members only.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        /// <summary>
        /// Test-only: set true right before the test's own purchase; the next buyCredits answers
        /// paid and resets it. Default, and every other purchase: unpaid.
        /// </summary>
        public static bool PayNextPurchase;

        public string ClassName { get; private set; }

        public AndroidJavaClass(string className)
        {
            ClassName = className;
        }

        /// <summary>Host side: the names of the void calls the phone received, in order (what the
        /// phone was asked to do: rateUs, sendFeedback, showToast ...). Tests may read and clear it.</summary>
        public static readonly System.Collections.Generic.List<string> Received = new System.Collections.Generic.List<string>();

        public void CallStatic(string methodName, params object[] args)
        {
            Received.Add(methodName);
            if (methodName == "buyCredits" && args != null && args.Length > 0)
                AnswerPurchase(args[0] as string);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        // The store's answer, delivered as UnitySendMessage would: to the GameObject holding the
        // active PaymentController; lost when there is none.
        private static void AnswerPurchase(string sku)
        {
            bool paid = PayNextPurchase;
            PayNextPurchase = false;
            var receiver = Object.FindObjectsOfType<MonoBehaviour>()
                .FirstOrDefault(c => c.GetType().Name == "PaymentController");
            if (receiver != null)
                receiver.gameObject.SendMessage(paid ? "PaymentSuccess" : "PaymentFailure", sku);
        }
    }
}
