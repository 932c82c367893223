/*
 * Holds one premium billing snapshot: balances, aging buckets and paid-through dates, with flags
 * computed from them. The + operator merges two snapshots into a new one by summing every amount
 * and keeping the later dates.
 */
using System;
using System.Linq;

namespace GALNONIX.Api.Members.Contracts
{
    public class PremiumBillingDetail
    {
        public string Type { get; set; } 
        public DateTime? InvoiceDate { get; set; }
        public decimal NewBalance { get; set; }
        public decimal CurrentBalance { get; set; }
        public decimal AmountCurrent { get; set; }
        public decimal Amount30DaysOverdue { get; set; }
        public decimal Amount60DaysOverdue { get; set; }
        public decimal Amount90DaysOverdue { get; set; }
        public decimal Amount120DaysOverdue { get; set; }
        public decimal CashReceivedSinceInvoiceDate { get; set; }
        public decimal FromARTransactionFile { get; set; }
        /// <summary>
        /// A negative current balance means a credit; a zero balance is neither a credit nor an
        /// amount due.
        /// </summary>
        public bool HasCredit => CurrentBalance < 0;
        /// <summary>
        /// True when any aging bucket from 30 to 120 days is above zero; negative buckets are
        /// ignored.
        /// </summary>
        public bool PastDue => new[] { Amount30DaysOverdue, Amount60DaysOverdue, Amount90DaysOverdue, Amount120DaysOverdue }.Any(o => o > 0);
        /// <summary>
        /// A null PaidThruDate1 counts as today and so is never past due; with a balance of 10 and
        /// PaidThruDate1 set to yesterday, the result is true.
        /// </summary>
        public bool PastDueMember => CurrentBalance > 0 && (PaidThruDate1 ?? DateTime.Today) < DateTime.Today;
        public DateTime? PaidThruDate1 { get; set; }
        public DateTime? PaidThruDate2 { get; set; }

        /// <summary>
        /// Neither operand may be null. For each date, a null loses to a set value and otherwise
        /// the later date wins; if both are null, the result is null. Type is not carried into the
        /// result.
        /// </summary>
        public static PremiumBillingDetail operator +(PremiumBillingDetail a, PremiumBillingDetail b)
        {
            return new PremiumBillingDetail
            {
                InvoiceDate = a.InvoiceDate > b.InvoiceDate || b.InvoiceDate == null ? a.InvoiceDate : b.InvoiceDate,
                NewBalance = a.NewBalance + b.NewBalance,
                CurrentBalance = a.CurrentBalance + b.CurrentBalance,
                AmountCurrent = a.AmountCurrent + b.AmountCurrent,
                Amount30DaysOverdue = a.Amount30DaysOverdue + b.Amount30DaysOverdue,
                Amount60DaysOverdue = a.Amount60DaysOverdue + b.Amount60DaysOverdue,
                Amount90DaysOverdue = a.Amount90DaysOverdue + b.Amount90DaysOverdue,
                Amount120DaysOverdue = a.Amount120DaysOverdue + b.Amount120DaysOverdue,
                CashReceivedSinceInvoiceDate = a.CashReceivedSinceInvoiceDate + b.CashReceivedSinceInvoiceDate,
                FromARTransactionFile = a.FromARTransactionFile + b.FromARTransactionFile,
                PaidThruDate1 = a.PaidThruDate1 > b.PaidThruDate1 || b.PaidThruDate1 == null ? a.PaidThruDate1 : b.PaidThruDate1,
                PaidThruDate2 = a.PaidThruDate2 > b.PaidThruDate2 || b.PaidThruDate2 == null ? a.PaidThruDate2 : b.PaidThruDate2
            };
        }
    }
}
