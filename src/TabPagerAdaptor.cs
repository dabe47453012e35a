/*
 * Feeds a view pager a fixed set of fragments and titles, both looked up by the same position.
 */
using AndroidX.Fragment.App;
using Java.Lang;

namespace SocialDedectiveApp
{
    internal class TabPagerAdaptor : FragmentStatePagerAdapter
    {
        private readonly Fragment[] fragments;
        /// <summary>
        /// This array must be at least as long as fragments, since Count comes from fragments alone
        /// and positions index both.
        /// </summary>
        private readonly ICharSequence[] titles; 
        public TabPagerAdaptor(FragmentManager fm, Fragment[] fragments, ICharSequence[] titles) : base(fm)
        {
            this.fragments = fragments;
            this.titles = titles;
        }

        public override Fragment GetItem(int position)
        {
            // Returns the same instance passed in for that position and never builds a new one.
            return fragments[position];
        }

        public override int Count => fragments.Length;

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return titles[position];
        }
    }
}
