/*
 * Describes a replay video query: sort key, result limit, time window and content type.
 * RequestWithAction builds one and configures it through a callback.
 */
using System;

namespace Utils
{
    public class ReplayVideoRequest
    {
        public enum SortElement
        {
            Likes,
            CreatedAt
        }

        public enum SinceDateType
        {
            Week,
            Month
        }

        public enum SpecialContentType
        {
            None,
            BestReplays
        }

        public SortElement sortElement;
        public int limit;
        public SinceDateType sinceDateType;
        public SpecialContentType specialContentType;

        public static ReplayVideoRequest RequestWithAction(Action<ReplayVideoRequest> action)
        {
            ReplayVideoRequest request = new ReplayVideoRequest();
            // The request is returned exactly as the action left it.
            action.Invoke(request);
            return request;
        }
    }
}
