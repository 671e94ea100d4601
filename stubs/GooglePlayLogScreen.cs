// Stand-in for GooglePlayLogScreen (GooglePlayLogScreen.ViewNameAttribute): the screen name a view is logged under.
using System;

namespace GooglePlayLogScreen
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewNameAttribute : Attribute
    {
        public ViewNameAttribute(string name) { }
    }
}
