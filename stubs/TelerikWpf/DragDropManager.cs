/*
 * Stand-in for Telerik UI for WPF: attaches drag-enter and drop-completed handlers to an element, as routed events.
 */
using System.Windows;

namespace Telerik.Windows.DragDrop
{
    public delegate void DragEventHandler(object sender, DragEventArgs e);
    public delegate void DragDropCompletedEventHandler(object sender, DragDropCompletedEventArgs e);

    /// <summary>
    /// This stub only registers the two events and attaches handlers to them; it runs no drag,
    /// unlike Telerik's manager, which raises them during one.
    /// </summary>
    public static class DragDropManager
    {
        private static readonly RoutedEvent PreviewDragEnterEvent = EventManager.RegisterRoutedEvent(
            "PreviewDragEnter", RoutingStrategy.Tunnel, typeof(DragEventHandler), typeof(DragDropManager));
        private static readonly RoutedEvent DragDropCompletedEvent = EventManager.RegisterRoutedEvent(
            "DragDropCompleted", RoutingStrategy.Bubble, typeof(DragDropCompletedEventHandler), typeof(DragDropManager));

        public static void AddPreviewDragEnterHandler(UIElement element, DragEventHandler handler) => element.AddHandler(PreviewDragEnterEvent, handler);
        public static void RemovePreviewDragEnterHandler(UIElement element, DragEventHandler handler) => element.RemoveHandler(PreviewDragEnterEvent, handler);
        public static void AddDragDropCompletedHandler(UIElement element, DragDropCompletedEventHandler handler) => element.AddHandler(DragDropCompletedEvent, handler);
        public static void RemoveDragDropCompletedHandler(UIElement element, DragDropCompletedEventHandler handler) => element.RemoveHandler(DragDropCompletedEvent, handler);
    }
}
