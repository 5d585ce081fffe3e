using System;


namespace SyvaVo.Newspapers.Common.Model
{
    // How many of the saved hits went to one news source.


    public class FrequencyInfo
    {
        public Guid NewsSourceId { get; set; }

        /// <summary>
        /// This is at least 1 for any entry built by GetFrequencies.
        /// </summary>
        public int Frequency { get; set; }
    }
}
