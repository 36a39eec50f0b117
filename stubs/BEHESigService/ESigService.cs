/*
 * Stand-in for the host's electronic-signature service: components new an ESigService and queue or
 * drop items to sign; all instances share one process-wide queue, which the host's Sign reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BEHESigService
{
    public enum TxSignState { TX_SIGN_SIGNING, TX_SIGN_CANCELING }

    public class ESigService
    {
        private class Item { public int Type; public string Id; public TxSignState State; }

        private static readonly List<Item> _items = new List<Item>();

        public void RegisterGroup(string group) { }

        public void RegisterType(int type, string name) { }

        /// <summary>Queues an item, replacing an earlier one of the same type and id.</summary>
        public void Add(int type, string id, string text, string data, TxSignState state)
        {
            Remove(type, id);
            _items.Add(new Item { Type = type, Id = id, State = state });
        }

        public void Remove(int type, string id) { _items.RemoveAll(x => x.Type == type && x.Id == id); }

        /// <summary>Signs every item queued for signing: drops it and fires SIGN with stub id^type^1.</summary>
        public static void Sign(Action<string, string> fire)
        {
            var signed = _items.Where(x => x.State == TxSignState.TX_SIGN_SIGNING).ToList();
            _items.RemoveAll(signed.Contains);
            foreach (var x in signed) fire("SIGN", $"{x.Id}^{x.Type}^1");
        }
    }
}
