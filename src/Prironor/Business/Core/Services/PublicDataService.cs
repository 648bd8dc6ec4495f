/*
 * Holds the market snapshots shared across screens in one instance, grouped by exchange type.
 * ClientService's snapshot callbacks feed it through AddSnapshot.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using Prironor.DataModel.Hq.Rsponse;

namespace Prironor.Business.Core.Services
{
    /// <summary>Market data shared by every screen.</summary>
    public class PublicDataService
    {
        private static readonly object locker = new object();
        private static PublicDataService instance;

        public static PublicDataService GetInstance()
        {
            lock (locker)
            {
                if (instance == null)
                {
                    instance = new PublicDataService();
                }
            }
            return instance;
        }

        /// <summary>The market snapshots, keyed by exchange type.</summary>
        public ConcurrentDictionary<string, ObservableCollection<RspQryHQSnapshot>> Market { get; } = new ConcurrentDictionary<string, ObservableCollection<RspQryHQSnapshot>>();

        /// <summary>Adds the snapshot to its exchange, once per instrument.</summary>
        public void AddSnapshot(string exchangeType, RspQryHQSnapshot snapshot)
        {
            // GetOrAdd stores one collection per exchange type, even when two threads add the
            // first snapshot of an exchange at once.
            ObservableCollection<RspQryHQSnapshot> snapshots = Market.GetOrAdd(exchangeType, key => new ObservableCollection<RspQryHQSnapshot>());
            lock (snapshots)
            {
                // The lock makes the check and the add one step, so a code already present keeps
                // its first snapshot and later ones are ignored.
                if (!snapshots.Any(x => x.Code == snapshot.Code))
                {
                    snapshots.Add(snapshot);
                }
            }
        }
    }
}
