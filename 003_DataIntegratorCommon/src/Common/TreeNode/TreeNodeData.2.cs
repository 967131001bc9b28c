using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataIntegratorCommon.Common.TreeNode
{
    /// <summary>
    /// Represents a node with its data and children.
    /// </summary>
    public class TreeNodeData
    {
        /// <summary>
        /// Gets or sets the name of the tree node.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of the tree node.
        /// </summary>
        public string NodeValue { get; set; }

        /// <summary>
        /// Gets or sets a dictionary containing additional attributes for the tree node.
        /// </summary>
        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets the depth of the tree node.
        /// </summary>
        public int Depth { get; set; }

        /// <summary>
        /// Gets or sets the parent of the tree node.
        /// </summary>
        public TreeNodeData Parent { get; set; }

        /// <summary>
        /// Gets or sets a list of child nodes.
        /// </summary>
        public List<TreeNodeData> Children { get; set; }

        /// <summary>
        /// Gets or sets a hash set containing unique attribute names.
        /// </summary>
        public HashSet<string> AttributeNames { get; set; }

        /// <summary>
        /// Initializes a new instance of the TreeNodeData class with the specified name and node value.
        /// </summary>
        /// <param name="name">The name of the tree node.</param>
        /// <param name="nodevalue">The value of the tree node.</param>
        public TreeNodeData(string name, string nodevalue, int depth=0, TreeNodeData parent = null)
        {
            Name=name;
            NodeValue = nodevalue;
            Depth= depth;
            Parent=parent;
            Children = new List<TreeNodeData>();
            AttributeNames = new HashSet<string>();
        }

        /// <summary>
        /// Adds a child node to the current node.
        /// </summary>
        /// <param name="child">The child node to add.</param>
        public void AddChild(TreeNodeData child)
        {
            child.Parent = this;
            child.Depth = this.Depth + 1;
            Children.Add(child);
        }

        /// <summary>
        /// Gets the relative path from a specified start node to the current node.
        /// </summary>
        /// <param name="startNode">The starting node of the relative path.</param>
        /// <returns>The relative path from the start node to the current node.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the start node is null.</exception>
        public string GetRelativePath(TreeNodeData startNode)
        {
            if (startNode == null) throw new ArgumentNullException(nameof(startNode));

            // Every node from the start node up to the root is collected, so the first of this
            // node's ancestors found in the set is the lowest common ancestor.
            var startNodeAncestors = new HashSet<TreeNodeData>();
            for (var node = startNode; node != null; node = node.Parent)
            {
                startNodeAncestors.Add(node);
            }

            var elements = new List<string>();
            TreeNodeData commonAncestor = this;
            // Names are gathered from this node upward until the common ancestor is reached; the
            // ancestor's own name is not part of the path.
            while (commonAncestor != null && !startNodeAncestors.Contains(commonAncestor))
            {
                elements.Add(EncodePathElement(commonAncestor.Name));
                commonAncestor = commonAncestor.Parent;
            }

            // Reaching null means no ancestor of this node is an ancestor of the start node, so
            // the two nodes are in different trees.
            if (commonAncestor == null)
                throw new InvalidOperationException("The nodes do not belong to the same tree.");

            var prefix = "";
            // One "../" is added for each step from the start node up to the common ancestor. For
            // example, from a.b.c to a.x the prefix is "../../" and the result is "../../x".
            for (var node = startNode; node != commonAncestor; node = node.Parent)
            {
                prefix += "../";
            }

            // Names were collected leaf first and are reversed here so the path reads from the top
            // down.
            elements.Reverse();
            string relativePath = prefix + string.Join(".", elements);

            // When a node is asked for its path to itself, both the prefix and the elements are
            // empty, so "." is returned. FindByRelativePath resolves "." back to the same node.
            return relativePath.Length == 0 ? "." : relativePath;
        }

        /// <summary>
        /// Finds a tree node at a specified relative path from the current node.
        /// </summary>
        /// <param name="relativePath">The relative path of the node to find.</param>
        /// <returns>The tree node at the specified relative path, or null if not found.</returns>
        public TreeNodeData FindByRelativePath(string relativePath)
        {
            if (string.IsNullOrWhiteSpace(relativePath)) return null;

            TreeNodeData currentNode = this;

            // Handle leading "../" references
            while (relativePath.StartsWith("../", StringComparison.Ordinal))
            {
                // Each leading "../" moves up one parent. The walk returns null when it goes past
                // the root.
                currentNode = currentNode.Parent;
                if (currentNode == null) return null;
                relativePath = relativePath.Substring(3);
            }

            if (relativePath.Length == 0 || relativePath == ".")
            {
                return currentNode;
            }

            // A null result means the path could not be parsed.
            List<string> elements = ParsePathElements(relativePath);
            if (elements == null) return null;

            // Breadth-first traversal over every sibling element matching the next
            // segment. Duplicate sibling names (CSV columns, XML siblings, JSON array
            // items) all stay reachable; first-match descent would silently drop any
            // mapping that doesn't target the first sibling.
            List<TreeNodeData> candidates = new List<TreeNodeData> { currentNode };
            foreach (string element in elements)
            {
                List<TreeNodeData> next = new List<TreeNodeData>();
                foreach (TreeNodeData candidate in candidates)
                {
                    foreach (TreeNodeData child in candidate.Children)
                    {
                        if (string.Equals(child.Name, element, StringComparison.Ordinal))
                        {
                            next.Add(child);
                        }
                    }
                }
                if (next.Count == 0) return null;
                candidates = next;
            }

            // When several siblings match, the first one in child order is returned, because later
            // levels are always appended in order.
            return candidates[0];
        }

        // Path element names can contain '.', which would be indistinguishable
        // from the element separator in the unencoded form. When that happens,
        // or the name is empty, emit the JSON-quoted form ["..."] instead,
        // with \\ and \" escapes.
        private static string EncodePathElement(string name)
        {
            // Names containing separator or quoting characters are written in the bracketed form
            // so ParsePathElements can read them back. A blank name is also bracketed; for example
            // "a.b" is written as ["a.b"].
            if (!string.IsNullOrWhiteSpace(name)
                && name.IndexOfAny(new[] { '.', '/', '[', ']', '"', '\\' }) < 0)
            {
                return name;
            }
            return "[" + JsonConvert.SerializeObject(name) + "]";
        }

        // Returns null on malformed input (unbalanced brackets, bad escape, etc).
        // Empty unquoted elements are rejected: GetRelativePath never produces
        // them, and accepting them led to silent zero-match failures downstream.
        private static List<string> ParsePathElements(string path)
        {
            var elements = new List<string>();
            int i = 0;
            while (i < path.Length)
            {
                if (path[i] == '[')
                {
                    // The start index points at the opening quote, so the substring taken later is
                    // a complete JSON string literal.
                    int start = ++i;
                    if (i >= path.Length || path[i++] != '"') return null;
                    bool closed = false;
                    while (i < path.Length)
                    {
                        char c = path[i++];
                        if (c == '\\')
                        {
                            if (i >= path.Length) return null;
                            // The character after a backslash is skipped so that an escaped quote
                            // does not end the element.
                            i++;
                        }
                        else if (c == '"')
                        {
                            closed = true;
                            break;
                        }
                    }
                    // The closing quote must be followed directly by ']'.
                    if (!closed || i >= path.Length || path[i] != ']') return null;
                    try
                    {
                        elements.Add(JsonConvert.DeserializeObject<string>(path.Substring(start, i - start)));
                    }
                    catch (JsonException)
                    {
                        return null;
                    }
                    i++;
                }
                else
                {
                    int start = i;
                    while (i < path.Length && path[i] != '.') i++;
                    // An empty unquoted element, as in "a..b", is rejected.
                    if (i == start) return null;
                    elements.Add(path.Substring(start, i - start));
                }

                // After an element: end of string, or a '.' with at least one more element.
                if (i == path.Length) break;
                // A trailing '.' with nothing after it is treated as malformed.
                if (path[i++] != '.' || i == path.Length) return null;
            }
            return elements;
        }

        // Convert a path to the unquoted legacy form. Returns null if the
        // path is malformed.
        public static string ToLegacyRelativePath(string path)
        {
            // A null or empty path is returned unchanged.
            if (string.IsNullOrEmpty(path)) return path;

            string prefix = "";
            while (path.StartsWith("../", StringComparison.Ordinal))
            {
                prefix += "../";
                path = path.Substring(3);
            }
            // A path made only of "../" steps, or ending in ".", has no elements to convert.
            if (path == "." || path.Length == 0) return prefix + path;

            List<string> elements = ParsePathElements(path);
            // Bracketed names come out raw and unescaped, so a name containing '.' can no longer
            // be told apart from two separate elements.
            return elements == null ? null : prefix + string.Join(".", elements);
        }

        // Compatibility path for mappings saved before JSON-quoted path
        // segments. Without an expected name the strict lookup is returned.
        // A path containing '[' is checked strictly against the expected name
        // and depth; otherwise the legacy path is matched against the element
        // names, and more than one distinct match is reported as ambiguous.
        public TreeNodeData FindByRelativePath(string path, string expectedName, int expectedDepth)
        {
            TreeNodeData exact = FindByRelativePath(path);
            if (string.IsNullOrEmpty(expectedName)) return exact;

            // A bracket can only come from the newer format, so no legacy fallback is tried.
            if (path.IndexOf('[') >= 0)
            {
                return exact != null && exact.Name == expectedName && exact.Depth == expectedDepth
                    ? exact
                    : null;
            }

            TreeNodeData cursor = this;
            while (path.StartsWith("../", StringComparison.Ordinal))
            {
                cursor = cursor.Parent;
                if (cursor == null) return null;
                path = path.Substring(3);
            }

            // Legacy lookup tries every split of the path against child names, since a name may
            // itself contain '.'. Matches at the same relative path count as one, and two distinct
            // matches are enough to report ambiguity.
            List<TreeNodeData> legacyMatches = FindLegacyPathNodes(cursor, path)
                .Where(node => node.Name == expectedName && node.Depth == expectedDepth)
                .GroupBy(node => node.GetRelativePath(this), StringComparer.Ordinal)
                .Select(group => group.First())
                .Take(2)
                .ToList();

            if (legacyMatches.Count > 1)
            {
                throw new System.IO.InvalidDataException(DataIntegratorCommon.Properties.Resources
                    .ResourceManager.GetString("AmbiguousSourceElementPath"));
            }

            return legacyMatches.SingleOrDefault();
        }

        /// <summary>
        /// This yields every node where the path could end when names are split at any '.'. For
        /// example, "a.b.c" can match child "a.b" then "c", or child "a" then "b.c".
        /// </summary>
        private static IEnumerable<TreeNodeData> FindLegacyPathNodes(TreeNodeData start, string path)
        {
            // The start node is yielded here, but the loop below still runs. That loop's
            // conditions never match a path of "." or "".
            if (path == "." || path.Length == 0)
            {
                yield return start;
            }

            foreach (TreeNodeData child in start.Children)
            {
                // An exact name match ends the path. A child whose name is a prefix followed by
                // '.' is searched further with the rest of the path.
                if (path == child.Name)
                {
                    yield return child;
                }
                else if (!string.IsNullOrEmpty(child.Name)
                    && path.StartsWith(child.Name + ".", StringComparison.Ordinal))
                {
                    foreach (TreeNodeData childMatch in FindLegacyPathNodes(
                        child, path.Substring(child.Name.Length + 1)))
                    {
                        yield return childMatch;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of all descendant nodes, including children, grandchildren, etc.
        /// </summary>
        /// <returns>A list of all descendant nodes.</returns>
        public List<TreeNodeData> GetDescendants()
        {
            var descendants = new List<TreeNodeData>();
            foreach (var child in Children)
            {
                descendants.Add(child);
                descendants.AddRange(child.GetDescendants());
            }
            return descendants;
        }

        /// <summary>
        /// Gets a list of all nodes with the specified name.
        /// </summary>
        /// <param name="targetName">The name of the target node.</param>
        /// <returns>A list of all nodes with the specified name.</returns>
        public List<TreeNodeData> GetNodesAtDepth(string targetName,int targetDepth)
        {
            List<TreeNodeData> result = new List<TreeNodeData>();

            if (this.Depth == targetDepth && this.Name == targetName)
            {
                result.Add(this);
            }

            foreach (var child in Children)
            {
                result.AddRange(child.GetNodesAtDepth(targetName, targetDepth));
            }

            return result;
        }

        /// <summary>
        /// Searches for a node with a specified name starting from the current node and going up through its ancestors.
        /// </summary>
        /// <param name="targetName">The name of the target node.</param>
        /// <returns>The node with the specified name, or null if not found.</returns>
        public TreeNodeData FindNodeInAncestors(string targetName,int targetDepth)
        {
            for (var current = this; current != null; current = current.Parent)
            {
                // At each ancestor level, the ancestor itself is checked first, then its whole
                // subtree in depth-first order.
                if (current.Name == targetName && current.Depth == targetDepth)
                {
                    return current;
                }
                var node=FindSingleTreeNodeDataByName(current, targetName, targetDepth);
                if (node != null)
                {
                    return node;
                }
            }
            return null; // Node not found in the ancestor hierarchy
        }

        /// <summary>
        /// Gets a list containing the current node along with its ancestors and their siblings.
        /// </summary>
        /// <returns>A list containing the current node, its ancestors, and their siblings.</returns>
        public List<TreeNodeData> GetAncestorsAndSiblingsSortedByDepth()
        {
            var nodesToCheck = new List<TreeNodeData>();
            for (var current = this; current != null; current = current.Parent)
            {
                nodesToCheck.Add(current);
                // The root has no parent, so an empty list stands in for it and it contributes no
                // siblings.
                foreach (var sibling in (current.Parent?.Children ?? new List<TreeNodeData>()).Where(sibling => sibling != current))
                {
                    nodesToCheck.Add(sibling);
                }
            }

            return nodesToCheck;
        }

        /// <summary>
        /// Gets a list containing all ancestors of the current node, sorted by depth.
        /// </summary>
        /// <returns>A list of ancestors sorted by depth.</returns>
        public List<TreeNodeData> GetAncestorsSortedByDepth()
        {
            var ancestors = new List<TreeNodeData>();
            for (var current = this.Parent; current != null; current = current.Parent)
            {
                ancestors.Add(current);
            }

            // The ancestors are collected deepest first, and this sort puts the root first.
            ancestors.Sort((a, b) => a.Depth.CompareTo(b.Depth));
            return ancestors;
        }

        /// <summary>
        /// Checks if the current node has an ancestor with the specified name.
        /// </summary>
        /// <param name="AncestorsName">The name of the ancestor node to check for.</param>
        /// <returns>True if an ancestor with the specified name exists, otherwise false.</returns>
        public bool HaveAncestors(string AncestorsName)
        {
            for (var current = this.Parent; current != null; current = current.Parent)
            {
                if (current.Name == AncestorsName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds a single tree node data object with the specified name within the hierarchy of a given root node.
        /// </summary>
        /// <param name="rootNode">The root node to search within.</param>
        /// <param name="nodeName">The name of the node to find.</param>
        /// <returns>The tree node data object with the specified name, or null if not found.</returns>
        public TreeNodeData FindSingleTreeNodeDataByName(TreeNodeData rootNode, string nodeName, int depth)
        {
            // Any node at depth 0 is returned whatever its name, so looking for depth 0 always
            // yields the root being searched.
            if (rootNode.Depth == depth && depth==0)
            {
                return rootNode;
            }

            if (rootNode.Name == nodeName && rootNode.Depth == depth)
            {
                return rootNode;
            }

            foreach (var child in rootNode.Children)
            {
                var node = this.FindSingleTreeNodeDataByName(child, nodeName, depth);
                if (node != null)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds multiple tree node data objects with the specified name and depth within the hierarchy of a given root node.
        /// </summary>
        /// <param name="rootNode">The root node to search within.</param>
        /// <param name="nodeName">The name of the nodes to find.</param>
        /// <param name="depth">The depth of the nodes to find.</param>
        /// <returns>A list of tree node data objects with the specified name and depth.</returns>
        public List<TreeNodeData> FindMultiTreeNodeDataByName(TreeNodeData rootNode, string nodeName, int depth)
        {
            var foundNodes = new List<TreeNodeData>();

            if (rootNode.Name == nodeName && rootNode.Depth == depth)
            {
                foundNodes.Add(rootNode);
            }

            foreach (var child in rootNode.Children)
            {
                foundNodes.AddRange(this.FindMultiTreeNodeDataByName(child, nodeName, depth));
            }

            return foundNodes;
        }
    }
}
