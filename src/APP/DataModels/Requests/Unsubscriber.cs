/*
 * Disposable handle that detaches one observer from a shared list of observers of ad hoc request
 * collections.
 */
using System.Collections.ObjectModel;

namespace GarreRex.APP.DataModels.Requests;

public class Unsubscriber(List<IObserver<ObservableCollection<AdHocRequestDo>>> observers, IObserver<ObservableCollection<AdHocRequestDo>> observer) : IDisposable
{
    private List<IObserver<ObservableCollection<AdHocRequestDo>>>? _observers = observers;
    private IObserver<ObservableCollection<AdHocRequestDo>>? _observer = observer;

    public void Dispose()
    {
        // The Contains check makes a repeated Dispose do nothing. Remove drops only the first
        // matching entry.
        if (_observer != null && _observers.Contains(_observer))
        {
            _observers.Remove(_observer);
        }
    }
}
