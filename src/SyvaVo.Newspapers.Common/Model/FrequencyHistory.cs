/*
 * Keeps a bounded, ordered record of recent item ids and counts how often each id appears in it.
 * Register appends an id at the tail and trims the oldest entry once the record passes the depth
 * given to the constructor. Load replays a stored sequence through Register, so the same trimming
 * applies. GetHistory returns the record oldest first, and GetFrequencies turns it into one count
 * per distinct id.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace SyvaVo.Newspapers.Common.Model
{
    // Polls saves the X last hits, and determines frequently read popular items based on this.


    public class FrequencyHistory
    {
        int _historyDepth;
        LinkedList<Guid> _history;


        public FrequencyHistory(int historyDepth)
        {
            // With a depth of 0, every registered id would be dropped as soon as it was added.
            if (historyDepth < 1)
            {
                throw new ArgumentException("historyDepth must be positive");
            }

            this._historyDepth = historyDepth;

            this._history = new LinkedList<Guid>();
        }



        public void Load(IList<Guid> history)
        {
            this._history.Clear();

            foreach (Guid guid in history)
            {
                this.Register(guid);
            }
        }



        public void Register(Guid id)
        {
            this._history.AddLast(id);

            // One removal per call is enough because the count grows by one at a time; with depth
            // 3, registering a, b, c, d leaves b, c, d.
            if (this._history.Count > this._historyDepth)
            {
                this._history.RemoveFirst();
            }
        }



        public void Remove(Guid id)
        {
            bool result;
            do
            {
                // LinkedList.Remove drops only the first match, so the loop repeats until no copy
                // of the id is left.
                result = this._history.Remove(id);
            } while (result);
        }



        public Guid[] GetHistory()
        {
            return this._history.ToArray();
        }


        /// <summary>
        /// Counts are built in one pass and the result is not sorted; a history of a, b, a yields a
        /// with 2 and b with 1.
        /// </summary>
        public FrequencyInfo[] GetFrequencies()
        {
            Dictionary<Guid, FrequencyInfo> dic = new Dictionary<Guid, FrequencyInfo>();

            FrequencyInfo frequencyInfo;
            foreach (Guid id in this._history)
            {
                if (dic.ContainsKey(id))
                {
                    frequencyInfo = dic[id];
                }
                else
                {
                    frequencyInfo = new FrequencyInfo() { NewsSourceId = id };
                    dic[id] = frequencyInfo;
                }

                frequencyInfo.Frequency++;
            }

            return dic.Values.ToArray();
        }
    }
}
