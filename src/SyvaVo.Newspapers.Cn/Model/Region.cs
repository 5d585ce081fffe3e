/*
 * Plain region model holding an id, a title and the region's publications. The list starts empty,
 * so callers can add to it without a null check. ToString for Id 3 and Title "A" gives "3, A".
 */
using System.Collections.Generic;
using SyvaVo.Newspapers.Common.Model;

namespace SyvaVo.Newspapers.Cn.Model
{
    public class Region
    {
        public string Title { get; set; }

        public int Id { get; set; }

        public List<Publication> Publications { get; set; }

        public Region()
        {
            Publications = new List<Publication>();
        }

        public override string ToString()
        {
            return Id + ", " + Title;
        }
    }
}
