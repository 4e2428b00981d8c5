// Stand-in for the billing plugin: no store is reached. It answers two seconds later through the
// events: the products request with the products; a purchase failed and a restore with no
// transaction, unless a test's own call sets answersPaid.
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eBillingTransactionState { PURCHASED, FAILED }

    public enum eBillingTransactionVerificationState { SUCCESS, FAILED }

    public class BillingProduct
    {
        readonly string identifier;
        public BillingProduct(string identifier) => this.identifier = identifier;
        public override string ToString() => "Billing product " + identifier;
    }

    public class BillingTransaction
    {
        public eBillingTransactionState TransactionState;
        public eBillingTransactionVerificationState VerificationState;
    }

    public class BillingSettings
    {
        public BillingProduct[] Products;
    }

    public static class NPSettings
    {
        public static readonly BillingSettings Billing = new BillingSettings();
    }

    public static class NPBinding
    {
        public static readonly Billing Billing = new Billing();
    }

    public class Billing
    {
        const float AnswerDelay = 2;
        internal static bool answersPaid;

        public static event Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent;
        public static event Action<BillingTransaction> DidFinishProductPurchaseEvent;
        public static event Action<BillingTransaction[], string> DidFinishRestoringPurchasesEvent;

        public void RequestForBillingProducts(BillingProduct[] products) =>
            Engine.Later(AnswerDelay, () => DidFinishRequestForBillingProductsEvent?.Invoke(products, null));

        public void BuyProduct(BillingProduct product)
        {
            Console.WriteLine("Billing: buying " + product);
            Engine.Later(AnswerDelay, () => DidFinishProductPurchaseEvent?.Invoke(Answer()));
        }

        public void RestorePurchases()
        {
            Console.WriteLine("Billing: restoring purchases");
            Engine.Later(AnswerDelay, () =>
            {
                var transactions = answersPaid ? new[] { Answer() } : new BillingTransaction[0];
                Console.WriteLine("Billing: restore answers " + transactions.Length + " transaction(s)");
                DidFinishRestoringPurchasesEvent?.Invoke(transactions, null);
            });
        }

        static BillingTransaction Answer()
        {
            var state = answersPaid ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED;
            Console.WriteLine("Billing answers " + state);
            return new BillingTransaction { TransactionState = state, VerificationState = answersPaid ? eBillingTransactionVerificationState.SUCCESS : eBillingTransactionVerificationState.FAILED };
        }
    }
}
