/*
 * Data for one promotion entry, with texts, display limits, an optional video, a show condition
 * and a button action. ItemWithAction builds and configures one in a single expression.
 */
using System;

namespace Utils
{
    public class PromotionItem
    {
        public int id;
        public string[] textKeys;
        public bool dismissable;
        public int priority;
        public float minShowDelay;
        public float minTimeBetweenShows;
        public int maxViewCount;
        public int minIndex;
        public ReplayVideoRequest video;
        public EveryplayVideoLink loadedVideo;
        public Func<bool> canShow;
        public string btn1TextKey;
        public Action<IMenuScreen> btn1Delegate;
        public string[] promotionItemDescriptionReplaceStrings;

        public static PromotionItem ItemWithAction(Action<PromotionItem> action)
        {
            PromotionItem item = new PromotionItem();
            // The action receives the new item to fill in. A null action throws here.
            action.Invoke(item);
            return item;
        }
    }
}
