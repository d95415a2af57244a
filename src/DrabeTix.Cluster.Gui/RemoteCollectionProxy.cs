/*
 * Keeps a local copy of a remote collection and reports every change through StateChanged. Refresh
 * replays the remote change commands issued since the last seen version. If merge is off or no
 * commands come back, it clears and reloads every item instead. Either way the stored version is
 * updated, so the next merge asks only for newer changes.
 */
using System.Collections.Generic;
using DrabeTix.Collections;

namespace DrabeTix.Cluster;
public class RemoteCollectionProxy<T>
{
    private long version;
    private IList<T> list;
    public event CollectionStateChangedEventHandler StateChanged;

    public RemoteCollectionProxy()
    {
        this.list = new List<T>();
    }
    /// <summary>
    /// A null list is allowed, and Refresh then only raises StateChanged events.
    /// </summary>
    public RemoteCollectionProxy(IList<T> list)
    {
        this.list = list;
    }
    public IList<T> List
    {
        get
        {
            return list;
        }
    }
    public bool Refresh(MarshalByRefCollectionWithEvents<T> remoteCollection, bool merge, bool failOnError)
    {
        if (merge)
        {
            try
            {
                // A null result falls through to the full reload below.
                ChangeCommands commands = remoteCollection.GetChanges(this.version);
                if (commands != null)
                {
                    this.version = commands.Version;
                    foreach (ChangeCommand command in commands.Commands)
                    {
                        // Subscribers see each change before it is applied, so the list still
                        // holds the old state during the event.
                        if (this.StateChanged != null)
                            this.StateChanged(this, new CollectionStateChangedEventArgs(command.Action, command.Index, command.Item));
                        if (list != null)
                        {
                            switch (command.Action)
                            {
                                case CollectionStateChangedAction.Inserted:
                                    this.list.Insert(command.Index, (T)command.Item);
                                    break;
                                case CollectionStateChangedAction.Removed:
                                    this.list.RemoveAt(command.Index);
                                    break;
                                case CollectionStateChangedAction.ItemStateChanged:
                                    this.list[command.Index] = (T)command.Item;
                                    break;
                                case CollectionStateChangedAction.Cleared:
                                    this.list.Clear();
                                    break;
                            }
                        }
                    }
                    return true;
                }
            }
            catch
            {
                // With failOnError false, a failed merge returns false without trying a full
                // reload.
                if (failOnError)
                    throw;
                else
                {
                    return false;
                };
            }
        }
        // Full reload: subscribers get one Cleared event, then one Inserted event per item with
        // indexes 0, 1, 2 and so on, in remote order.
        try
        {
            if (this.StateChanged != null)
                this.StateChanged(this, new CollectionStateChangedEventArgs(CollectionStateChangedAction.Cleared, 0, null));
            if (list != null)
                list.Clear();
            // The version is reset before the fetch, so a failed reload leaves it at 0 rather than
            // at the old value.
            this.version = 0;
            AllItems allItems = remoteCollection.GetAllItems();
            int index = 0;
            foreach (object item in allItems.Items)
            {
                if (this.StateChanged != null)
                    this.StateChanged(this, new CollectionStateChangedEventArgs(CollectionStateChangedAction.Inserted, index, item));
                if (list != null)
                    list.Add((T)item);
                index++;
            }
            this.version = allItems.Version;
        }
        catch
        {
            if (failOnError)
                throw;
            else
                return false;
        }
        return true;
    }
}
