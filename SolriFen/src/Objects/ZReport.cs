/*
 * Holds Date, KKMNumber, SessionNumber, ChequeQty, NotSentQty, LastSentDate and CashierName, with
 * both dates kept as strings.
 */
using System;

namespace SolriFen.Objects
{
    public class ZReport
    {
        public String Date;
        public String KKMNumber;
        public int SessionNumber;
        public int ChequeQty;
        public int NotSentQty;
        public String LastSentDate;
        public String CashierName;
    }
}
