using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Links the members of every storage into the red-black tree that the compound file
    /// directory requires, by setting the sibling, child and colour fields of the entries.
    /// </summary>
    internal static class DirectoryTree
    {
        /// <summary>
        /// Rebuilds the links below root. The members of each storage form a balanced binary
        /// search tree in directory order; all its levels but the deepest are full, so colouring
        /// the deepest level red and the rest black keeps the black height equal on every path.
        /// </summary>
        public static void Build(DirectoryEntry root)
        {
            root.LeftSiblingDID = DirectoryEntry.NOSTREAM;
            root.RightSiblingDID = DirectoryEntry.NOSTREAM;
            root.NodeColor = (byte)DirectoryEntry.StgColor.STGCOLOR_BLACK;
            BuildMembers(root);
        }

        private static void BuildMembers(DirectoryEntry storage)
        {
            List<DirectoryEntry> members = new List<DirectoryEntry>(storage.Members.Values);
            members.Sort(Compare);

            int deepest = 0;
            while ((2 << deepest) <= members.Count)
                deepest++;

            storage.MembersTreeNodeDID = Link(members, 0, members.Count - 1, 0, deepest);

            foreach (DirectoryEntry member in members)
            {
                if (member.Members.Count > 0)
                    BuildMembers(member);
            }
        }

        private static int Link(List<DirectoryEntry> members, int first, int last, int depth, int deepest)
        {
            if (first > last)
                return DirectoryEntry.NOSTREAM;

            int middle = (first + last) / 2;
            DirectoryEntry node = members[middle];
            node.LeftSiblingDID = Link(members, first, middle - 1, depth + 1, deepest);
            node.RightSiblingDID = Link(members, middle + 1, last, depth + 1, deepest);
            node.NodeColor = (byte)(depth == deepest && depth > 0
                ? DirectoryEntry.StgColor.STGCOLOR_RED
                : DirectoryEntry.StgColor.STGCOLOR_BLACK);
            return node.ID;
        }

        /// <summary>
        /// Directory order: shorter names first, then by the upper-case characters.
        /// </summary>
        private static int Compare(DirectoryEntry a, DirectoryEntry b)
        {
            if (a.Name.Length != b.Name.Length)
                return a.Name.Length.CompareTo(b.Name.Length);
            return string.CompareOrdinal(a.Name.ToUpperInvariant(), b.Name.ToUpperInvariant());
        }
    }
}
