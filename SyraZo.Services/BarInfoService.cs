/*
 * Builds two tree views of venue records. One groups venues by group code. The other nests venues
 * under province, city and district nodes, with names taken from the area table. Both read every
 * venue through a repository call with no conditions or ordering. GetUsingArea works in two
 * passes: it first creates a node for every level implied by the distinct zone codes, then puts
 * each venue into the Data list of the node whose code equals its own zone code.
 */
using System.Collections.Generic;
using System.Linq;
using SyraZo.Entities;
using SyraZo.IServices;
using SyraZo.IRepositories;
using SyraZo.Common;

namespace SyraZo.Services
{
    public class BarInfoService : CommonService<BarInfo>, IBarInfoService
    {
        /// <summary>
        /// Own repository handles for venues and areas, resolved from Global when the service is
        /// built. The venue handle is separate from the inherited generic repository field.
        /// </summary>
        protected ICommonRepository<BarInfo> barInfoRepository = Global.GetInstance<ICommonRepository<BarInfo>>();
        protected ICommonRepository<Area> areaRepository = Global.GetInstance<ICommonRepository<Area>>();

        public List<TreeNode<BarInfo>> GetUsingGroup()
        {
            // Keyed by group code, so venues that share a code land in one node.
            Dictionary<string, TreeNode<BarInfo>> tree = new Dictionary<string, TreeNode<BarInfo>>();
            List<BarInfo> barInfos = barInfoRepository.Find(null, null);
            List<BarInfo> ungrouped = new List<BarInfo>();

            // Fixed label used as the key, ID and Name of the node that gathers venues whose group
            // code is null or empty.
            string groupName = "未分组";

            foreach (BarInfo info in barInfos)
            {
                if (string.IsNullOrEmpty(info.GroupCode))
                {
                    ungrouped.Add(info);
                }
                else
                {
                    // A node is created the first time a group code appears. Later venues with
                    // that code only append to its Data list.
                    if (!tree.ContainsKey(info.GroupCode))
                    {
                        tree.Add(info.GroupCode, new TreeNode<BarInfo>());//实例化（节点）
                        tree[info.GroupCode].ID = info.GroupCode;//参数赋值
                        tree[info.GroupCode].Name = info.GroupCode;
                        tree[info.GroupCode].Data = new List<BarInfo>();
                    }
                    tree[info.GroupCode].Data.Add(info);//将节点加入集合中
                }
            }


            // The extra node is added only when at least one venue lacks a group code, so an empty
            // node never appears.
            if (ungrouped.Count > 0)
            {
                tree.Add(groupName, new TreeNode<BarInfo>());
                tree[groupName].ID = groupName;
                tree[groupName].Name = groupName;
                tree[groupName].Data = ungrouped;
            }

            // Only one level is built: each node carries venues in Data and has no Children.
            return tree.Values.ToList();
        }

        public Dictionary<string, TreeNode<BarInfo>> GetUsingArea()
        {
            // A venue without a six-character zone code has no place in the tree and is skipped.
            List<BarInfo> barInfos = barInfoRepository.Find(null, null).Where(p => p.ZoneCode != null && p.ZoneCode.Length >= 6).ToList();
            List<Area> areaInfos = areaRepository.Find(null, null);
            // Keyed by province code. City and district nodes hang under Children dictionaries
            // that are created on demand.
            Dictionary<string, TreeNode<BarInfo>> tree = new Dictionary<string, TreeNode<BarInfo>>();

            // Using distinct codes means each area node is created once, even when many venues
            // share a zone.
            List<string> zcodes = barInfos.Select(p => p.ZoneCode).Distinct().ToList(); 
            foreach (string key in zcodes)
            {
                // The first two digits mark the province, e.g. 350102 gives 350000.
                string codeProvince = key.Substring(0, 2) + "0000";
                if (!tree.ContainsKey(codeProvince))
                {
                    tree.Add(codeProvince, new TreeNode<BarInfo>());
                    // Node ID and Name come from the area record whose ID matches the derived
                    // code, not from the venue.
                    var area = areaInfos.Where(p => p.ID == codeProvince).FirstOrDefault();
                    tree[codeProvince].ID = area.ID;
                    tree[codeProvince].Name = area.Name;
                }

                // A code whose last four characters are 0000 is itself a province and needs no
                // lower level. For example, 350000 stops here, while 350100 goes on to city node
                // 350100.
                if (key.Substring(2) != "0000")
                {
                    string codeCity = key.Substring(0, 4) + "00";
                    if (tree[codeProvince].Children == null)
                    {
                        tree[codeProvince].Children = new Dictionary<string, TreeNode<BarInfo>>();
                    }
                    if (!tree[codeProvince].Children.ContainsKey(codeCity))
                    {
                        tree[codeProvince].Children.Add(codeCity, new TreeNode<BarInfo>());
                        var area = areaInfos.Where(p => p.ID == codeCity).FirstOrDefault();
                        tree[codeProvince].Children[codeCity].ID = area.ID;
                        tree[codeProvince].Children[codeCity].Name = area.Name;
                    }

                    // Codes ending in 00 stop at the city level. A code such as 350102 goes on to
                    // a district node keyed by the full code.
                    if (key.Substring(4) != "00")
                    {
                        if (tree[codeProvince].Children[codeCity].Children == null)
                        {
                            tree[codeProvince].Children[codeCity].Children = new Dictionary<string, TreeNode<BarInfo>>();
                        }

                        if (!tree[codeProvince].Children[codeCity].Children.ContainsKey(key))
                        {
                            tree[codeProvince].Children[codeCity].Children.Add(key, new TreeNode<BarInfo>());
                            var area = areaInfos.Where(p => p.ID == key).FirstOrDefault();
                            tree[codeProvince].Children[codeCity].Children[key].ID = area.ID;
                            tree[codeProvince].Children[codeCity].Children[key].Name = area.Name;
                        }
                    }
                }
            }

            // This second pass relies on the first pass having created a node for every venue's
            // code, so each indexer lookup below finds its key.
            foreach (BarInfo info in barInfos)
            {
                // Each venue is attached at the level its own code names: 350000 goes to the
                // province, 350100 to the city and 350102 to the district. Data lists start null
                // and are created for the first venue placed there.
                if (info.ZoneCode.Substring(2) == "0000")
                {
                    if (tree[info.ZoneCode].Data == null)
                    {
                        tree[info.ZoneCode].Data = new List<BarInfo>();
                    }
                    tree[info.ZoneCode].Data.Add(info);
                }
                else 
                {
                    string codeProvince = info.ZoneCode.Substring(0, 2) + "0000";
                    if (info.ZoneCode.Substring(4) == "00")
                    {
                        // For a city-level code, the code itself is the city key, so it indexes
                        // Children directly.
                        if (tree[codeProvince].Children[info.ZoneCode].Data == null)
                        {
                            tree[codeProvince].Children[info.ZoneCode].Data = new List<BarInfo>();
                        }
                        tree[codeProvince].Children[info.ZoneCode].Data.Add(info);
                    }
                    else 
                    {
                        string codeCity = info.ZoneCode.Substring(0, 4) + "00";

                        if (tree[codeProvince].Children[codeCity].Children[info.ZoneCode].Data == null)
                        {
                            tree[codeProvince].Children[codeCity].Children[info.ZoneCode].Data = new List<BarInfo>();
                        }

                        tree[codeProvince].Children[codeCity].Children[info.ZoneCode].Data.Add(info);
                    }
                }
            }

            // Nodes with no venues of their own keep Data null, and leaf nodes keep Children null.
            return tree;
        }
    }
}
