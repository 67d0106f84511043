// Stand-in for PlatformSupport's NotifyCollectionChangedEventArgs, named by the handler declared in
// src/PlatformSupport. Nothing raises the event, so it exists as a type only.
namespace PlatformSupport.Collections.Specialized
{
    public class NotifyCollectionChangedEventArgs : System.EventArgs { }
}
