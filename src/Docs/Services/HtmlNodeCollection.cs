using System.Collections;

namespace Docs.Services
{
    /// <summary>
    /// A strongly typed collection of HtmlNode objects.
    /// </summary>
    internal class HtmlNodeCollection : CollectionBase
    {
        /// <summary>
        /// The tag whose content this collection holds; null for the top of a document and for
        /// the results of a search.
        /// </summary>
        private HtmlTag mParent;

        /// <summary>
        /// True when nodes added here become children of mParent. A search result only lists
        /// nodes and leaves their parents as they are.
        /// </summary>
        private bool mOwnsNodes;

        /// <summary>
        /// Initializes a collection that lists nodes without taking ownership of them.
        /// </summary>
        public HtmlNodeCollection()
        {
            mOwnsNodes = false;
        }

        /// <summary>
        /// Initializes the collection of the nodes inside a tag.
        /// </summary>
        /// <param name="parent">The tag that holds the nodes added to this collection</param>
        public HtmlNodeCollection(HtmlTag parent)
        {
            mParent = parent;
            mOwnsNodes = true;
        }

        /// <summary>
        /// Adds a node to the end of the collection.
        /// </summary>
        /// <param name="node">The node to be added to the end of the collection.</param>
        public int Add(HtmlNode node)
        {
            if (mOwnsNodes)
                node.mParent = mParent;
            return List.Add(node);
        }

        /// <summary>
        /// Inserts a node at a given zero-based index.
        /// </summary>
        /// <param name="index">The position of the node.</param>
        /// <param name="node">The node to be inserted.</param>
        public void Insert(int index, HtmlNode node)
        {
            if (mOwnsNodes)
                node.mParent = mParent;
            List.Insert(index, node);
        }

        /// <summary>
        /// Removes a node from the collection.
        /// </summary>
        /// <param name="node">The node to be removed.</param>
        public void Remove(HtmlNode node)
        {
            List.Remove(node);
            if (mOwnsNodes && node.mParent == mParent)
                node.mParent = null;
        }

        /// <summary>
        /// Retrieves the node at a given zero-based index.
        /// </summary>
        /// <param name="index">The zero-based index to get.</param>
        public HtmlNode this[int index]
        {
            get { return (HtmlNode)List[index]; }
        }

        /// <summary>
        /// Returns the zero-based index of a node in this collection, or -1.
        /// </summary>
        /// <param name="node">The node to be searched for.</param>
        public int IndexOf(HtmlNode node)
        {
            return List.IndexOf(node);
        }

        /// <summary>
        /// Finds every tag with the given name among the nodes of this collection and all their
        /// descendants, in document order. Names are compared without regard to case.
        /// </summary>
        /// <param name="name">The tag name to be searched for.</param>
        public HtmlNodeCollection FindByName(string name)
        {
            HtmlNodeCollection result = new HtmlNodeCollection();
            FindByName(name.ToLower(), result);
            return result;
        }

        private void FindByName(string name, HtmlNodeCollection result)
        {
            foreach (HtmlNode node in List)
            {
                HtmlTag tag = node as HtmlTag;
                if (tag == null)
                    continue;
                if (tag.Name == name)
                    result.Add(tag);
                tag.Nodes.FindByName(name, result);
            }
        }
    }
}
