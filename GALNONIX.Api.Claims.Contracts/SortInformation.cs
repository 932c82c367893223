/*
 * Paging and sort settings; StartRecord turns a 1-based page number into a zero-based record
 * offset.
 */
namespace GALNONIX.Api.Claims.Contracts
{
    public class SortInformation<TSort> where TSort : struct
    {
        public SortInformation()
        {
        }

        public SortInformation(int pageSize, int pageNumber, TSort sortField, bool sortAscending)
        {
            PageSize = pageSize;
            PageNumber = pageNumber;
            SortField = sortField;
            SortAscending = sortAscending;
        }

        public int PageSize { get; set; }

        public int PageNumber { get; set; }

        public TSort SortField { get; set; }

        public bool SortAscending { get; set; }

        public int StartRecord
        {
            get
            {
                // Page 3 with page size 20 gives an offset of 40; page 1, 0 or a negative page
                // gives 0.
                return PageNumber > 1 ? PageSize * (PageNumber - 1) : 0;
            }
        }
    }
}
