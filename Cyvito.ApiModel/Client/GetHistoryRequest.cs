/*
 * Request with non-nullable StartDate and EndDate and an integer OperationType.
 */
using System;

namespace Cyvito.ApiModel.Client
{
    public class GetHistoryRequest
    {
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public int OperationType { get; set; }
    }
}
