using System;
using System.Collections.Generic;
using System.Text;
namespace SyvoTo
{
	public partial class Stamp
    {
        // The next two lines repeat fields that Stamp.cs holds; that copy is built.
#if REPEATED_MEMBERS
        private List<BuyListEntry> pwlRecords;
        private List<SellList> pslRecords;
#endif
        /// <summary>
        /// Buy wishes match when both lists hold the same multiset of quantity, grade and type, in
        /// any order; with two empty lists the result is true.
        /// </summary>
        public bool ComparePWL(ref Stamp tar)
        {
            // Differing counts cannot match, and this check also lets the loop below index both
            // lists with one counter.
            if(pwlRecords.Count!=tar.pwlRecords.Count)
                return false;
            List<string> per=new List<string>();
            List<string> target=new List<string>();
            StringBuilder sb=new StringBuilder();
            int count=0;
            while(count<pwlRecords.Count)
            {
                BuyListEntry check_s=pwlRecords[count];
                // Resetting Length reuses one builder for every key instead of allocating a new
                // one.
                sb.Length=0;   
                // The tab separates the fields so that different values cannot join into the same
                // key.
                sb.Append(check_s.BuyQty.ToString()).Append('\t').Append(check_s.Grade).Append('\t').Append(check_s.TypeToBuy);                                
                per.Add(sb.ToString());
                check_s=tar.pwlRecords[count];
                sb.Length=0;
                sb.Append(check_s.BuyQty.ToString()).Append('\t').Append(check_s.Grade).Append('\t').Append(check_s.TypeToBuy);
                target.Add(sb.ToString());
                count++;                        
            }
            // Sorting both key lists makes order irrelevant, so a position-by-position compare is
            // enough.
            per.Sort();
            target.Sort();
            count=0;
            while(count<per.Count)
            {
                if(!per[count].Equals(target[count]))
                    return false;
                count++;
            }
            return true;
        }
        public bool ComparePSL(ref Stamp tar)
        {
            // Equal counts let one counter walk both sell lists.
            if(pslRecords.Count!=tar.pslRecords.Count)
                return false;
            List<string> per=new List<string>();
            List<string> target=new List<string>();
            StringBuilder sb=new StringBuilder();
            int count=0;
            while(count<pslRecords.Count)
            {
                SellList check_s=pslRecords[count];
                sb.Length=0;   
                sb.Append(check_s.SellQty.ToString()).Append('\t').Append(check_s.Grade).Append('\t').Append(check_s.TypeToSell);                                
                per.Add(sb.ToString());
                check_s=tar.pslRecords[count];
                sb.Length=0;
                sb.Append(check_s.SellQty.ToString()).Append('\t').Append(check_s.Grade).Append('\t').Append(check_s.TypeToSell);
                target.Add(sb.ToString());
                count++;                        
            }
            per.Sort();
            target.Sort();
            count=0;
            while(count<per.Count)
            {
                if(!per[count].Equals(target[count]))
                    return false;
                count++;
            }
            return true;
        }	
    }
}
