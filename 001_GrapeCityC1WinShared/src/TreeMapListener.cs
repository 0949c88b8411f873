/*
 * Runs a callback whenever any observed collection raises CollectionChanged. Observe detaches the
 * previous set before attaching the new one, so repeated calls never stack handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

internal class CollectionObserver
{
    Action _callback;
    List<INotifyCollectionChanged> _collections = new List<INotifyCollectionChanged>();
    public CollectionObserver(Action callback)
    {
        _callback = callback;
    }

    public void Observe(IList<INotifyCollectionChanged> items)
    {
        Unobserve();
        if (items != null)
        {
            _collections.AddRange(items);
            // A collection listed twice is subscribed twice, so one change to it invokes the
            // callback twice.
            _collections.ForEach(obj =>
            {
                obj.CollectionChanged += Program_CollectionChanged;
            });
        }
    }

    public void Unobserve()
    {
        _collections.ForEach(obj =>
        {
            obj.CollectionChanged -= Program_CollectionChanged;
        });
        _collections.Clear();
    }

    void Program_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        _callback?.Invoke();
    }
}
