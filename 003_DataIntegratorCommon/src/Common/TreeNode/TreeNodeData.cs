/*
 * Keeps a tree of named nodes, where each node knows its parent, its children and a stored depth,
 * and provides path and name lookups over that tree. GetRelativePath writes the route from one
 * node to another as '../' steps followed by dot-joined names, and EncodePathElement encodes any
 * awkward name. FindAllByRelativePath and FindByRelativePath resolve such paths again through
 * ParsePathElements, and ToLegacyRelativePath turns them into plain dotted text. The checked
 * FindByRelativePath overload also accepts plain dotted paths and throws when two different nodes
 * fit. The other searches compare names with the stored Depth, so Depth must agree with each
 * node's place in the tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DataIntegratorCommon.Common.TreeNode
{
    public class TreeNodeData
    {
        public string Name { get; set; }
        public string NodeValue { get; set; }

        /// <summary>
        /// Serialization to XML and JSON skips HasRawValue and RawValue.
        /// ConvertXmlNodeToTreeNodeFullData sets both, and stores DBNull.Value in RawValue for an
        /// xsi:nil element.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public bool HasRawValue { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public object RawValue { get; set; }
        /// <summary>
        /// Depth is stored, not computed. Every name-and-depth lookup compares this field, so it
        /// must equal the node's distance from the root.
        /// </summary>
        public int Depth { get; set; }
        public TreeNodeData Parent { get; set; }
        public List<TreeNodeData> Children { get; set; }
        /// <summary>
        /// Attributes holds name-value pairs, and AttributeNames holds names only. When XML is
        /// written, each name in AttributeNames becomes an attribute whose value comes from
        /// Attributes, or is empty when Attributes has no entry.
        /// </summary>
        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();
        public HashSet<string> AttributeNames { get; set; }
        /// <summary>
        /// Passing a parent here does not add the node to that parent's Children; AddChild does
        /// that.
        /// </summary>
        public TreeNodeData(string name, string nodevalue, int depth = 0, TreeNodeData parent = null)
        {
            Name = name;
            NodeValue = nodevalue;
            Depth = depth;
            Parent = parent;
            Children = new List<TreeNodeData>();
            AttributeNames = new HashSet<string>();
        }

        /// <summary>
        /// Only the child's own Parent and Depth are set here, so nodes further below it keep the
        /// depths they already store.
        /// </summary>
        public void AddChild(TreeNodeData child)
        {
            child.Parent = this;
            child.Depth = this.Depth + 1;
            this.Children.Add(child);
        }

        /// <summary>
        /// Builds the path from startNode to this node through their nearest common ancestor.
        /// Example: in a Root with children A and C, and with B under A, take this = B and
        /// startNode = C. The ancestors of C are {C, Root}. The walk up from B collects B and A and
        /// stops at Root. One '../' leads from C to Root, so the result is '../A.B'. The same node
        /// gives '.', and when this node is an ancestor of startNode the result holds only '../'
        /// steps.
        /// </summary>
        public string GetRelativePath(TreeNodeData startNode)
        {
            if (startNode == null)
            {
                throw new ArgumentNullException(nameof(startNode));
            }

            // ancestors of startNode, including startNode
            var ancestors = new HashSet<TreeNodeData>();
            for (var n = startNode; n != null; n = n.Parent)
            {
                ancestors.Add(n);
            }

            // walk up from this node until a common ancestor is reached
            var path = new List<string>();
            var current = this;
            while (current != null && !ancestors.Contains(current))
            {
                path.Add(EncodePathElement(current.Name));
                current = current.Parent;
            }

            // A null here means the upward walk left the root without meeting any ancestor of
            // startNode.
            if (current == null)
            {
                throw new InvalidOperationException("The nodes do not belong to the same tree.");
            }

            // one "../" for each step from startNode up to the common ancestor
            var ups = "";
            // Adds one '../' for each step from startNode up to the common ancestor. That
            // ancestor's own name never enters the path, because the upward walk stopped on it.
            for (var node = startNode; node != current; node = node.Parent)
            {
                ups += "../";
            }

            path.Reverse();
            var relativePath = ups + string.Join(".", path);

            return relativePath.Length == 0 ? "." : relativePath;
        }

        public TreeNodeData FindByRelativePath(string relativePath)
        {
            return FindAllByRelativePath(relativePath).FirstOrDefault();
        }

        /// <summary>
        /// Returns every node the path reaches. Each element is matched by ordinal name against all
        /// children of every node kept from the step before. Example: under a node with two 'Item'
        /// children that each hold an 'Id', the path Item.Id returns both Id nodes in tree order. A
        /// blank or malformed path, a '../' above the root, or an element with no match gives an
        /// empty list.
        /// </summary>
        public List<TreeNodeData> FindAllByRelativePath(string relativePath)
        {
            if (string.IsNullOrWhiteSpace(relativePath))
            {
                return new List<TreeNodeData>();
            }

            var current = this;

            // resolve the leading "../" segments, each one moves to the parent
            while (relativePath.StartsWith("../", StringComparison.Ordinal))
            {
                // Each '../' moves one level up. Going above the root gives no match instead of an
                // exception.
                current = current.Parent;
                if (current == null)
                {
                    return new List<TreeNodeData>();
                }

                relativePath = relativePath.Substring(3);
            }

            // The current node is returned only when the remainder is exactly '.' or nothing.
            // Inside a path '.' is only a separator, so './x' and 'a..b' both parse as malformed.
            if (relativePath.Length == 0 || relativePath == ".")
            {
                return new List<TreeNodeData> { current };
            }

            var parts = ParsePathElements(relativePath);
            if (parts == null)
            {
                return new List<TreeNodeData>();
            }

            var matches = new List<TreeNodeData> { current };
            foreach (var part in parts)
            {
                var nextMatches = new List<TreeNodeData>();
                foreach (var item in matches)
                {
                    foreach (var child in item.Children)
                    {
                        if (string.Equals(child.Name, part, StringComparison.Ordinal))
                        {
                            nextMatches.Add(child);
                        }
                    }
                }

                if (nextMatches.Count == 0)
                {
                    return new List<TreeNodeData>();
                }

                matches = nextMatches;
            }

            return matches;
        }

        /// <summary>
        /// Encodes a node name for use as one element in a structural path reference.
        /// Plain names are kept as they are. Empty or white-space names and names
        /// containing '.', '/', '[', ']', '"' or '\' are stored as JSON string
        /// literals inside [..] instead.
        /// </summary>
        internal static string EncodePathElement(string name)
        {
            // A name is kept as is only when it is not empty or white space
            // and contains no characters that need an escape.
            if (!string.IsNullOrWhiteSpace(name)
                && name.IndexOfAny(new[] { '.', '/', '[', ']', '"', '\\' }) < 0)
            {
                return name;
            }

            // Example: the name a.b is written as ["a.b"]. JSON escaping of quotes and backslashes
            // lets ParsePathElements find the closing quote and decode the name back unchanged.
            return "[" + JsonConvert.SerializeObject(name) + "]";
        }

        /// <summary>
        /// Splits a path into elements. Returns null when the path is malformed.
        /// Leading "../" segments and "." are interpreted by the callers.
        /// </summary>
        internal static List<string> ParsePathElements(string path)
        {
            var elements = new List<string>();
            var index = 0;
            while (index < path.Length)
            {
                if (path[index] == '[')
                {
                    // literalStart points at the opening quote, so the later Substring takes the
                    // whole quoted JSON literal, both quotes included.
                    var literalStart = ++index;
                    if (index >= path.Length || path[index++] != '"')
                    {
                        return null;
                    }

                    var closed = false;
                    while (index < path.Length)
                    {
                        var character = path[index++];
                        // A backslash also consumes the next character, so an escaped quote does
                        // not end the literal. A backslash as the last character makes the path
                        // malformed.
                        if (character == '\\')
                        {
                            if (index >= path.Length)
                            {
                                return null;
                            }

                            index++;
                        }
                        else if (character == '"')
                        {
                            closed = true;
                            break;
                        }
                    }

                    if (!closed || index >= path.Length || path[index] != ']')
                    {
                        return null;
                    }

                    try
                    {
                        // When the quoted text is not valid JSON, Json.NET throws and the whole
                        // path is treated as malformed.
                        elements.Add(JsonConvert.DeserializeObject<string>(path.Substring(literalStart, index - literalStart)));
                    }
                    catch (JsonException)
                    {
                        return null;
                    }

                    index++;
                }
                else
                {
                    // A plain element runs up to the next '.', so it may contain '[' after its
                    // first character. Only a leading '[' starts a literal.
                    var elementStart = index;
                    while (index < path.Length && path[index] != '.')
                    {
                        index++;
                    }

                    if (index == elementStart)
                    {
                        return null;
                    }

                    elements.Add(path.Substring(elementStart, index - elementStart));
                }

                if (index == path.Length)
                {
                    break;
                }

                // Elements must be separated by exactly one '.', and a trailing '.' is rejected.
                // Example: A.["x.y"].B parses to A, x.y and B, while ["x"]B and A. both give null.
                if (path[index++] != '.' || index == path.Length)
                {
                    return null;
                }
            }

            return elements;
        }

        /// <summary>
        /// Rewrites a path into the plain dot-separated form: the leading run of
        /// "../" segments is kept as is and the remaining elements are decoded
        /// and joined with '.'.
        /// <para>
        /// Returns null when the path cannot be parsed.
        /// </para>
        /// </summary>
        public static string ToLegacyRelativePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            var ups = "";
            while (path.StartsWith("../", StringComparison.Ordinal))
            {
                ups += "../";
                path = path.Substring(3);
            }

            if (path == "." || path.Length == 0)
            {
                return ups + path;
            }

            // Example: ../["a.b"].c becomes ../a.b.c. A decoded name that contains '.' is joined
            // without encoding, and FindLegacyPathNodes matches such names as prefixes.
            var elements = ParsePathElements(path);
            return elements == null ? null : ups + string.Join(".", elements);
        }

        /// <summary>
        /// Path lookup that also checks the name and depth of the node found.
        /// Paths containing '[' must resolve exactly to a node with the expected
        /// name and depth. Plain paths are matched by text; matches reached by the
        /// same path are collapsed, and more than one distinct match is ambiguous.
        /// </summary>
        public TreeNodeData FindByRelativePath(string path, string expectedName, int expectedDepth)
        {
            var resolved = FindByRelativePath(path);
            if (string.IsNullOrEmpty(expectedName))
            {
                return resolved;
            }

            // The encoded form's own contract: an exact path. A resolved node that
            // no longer carries the qualified identity is rejected.
            if (path.IndexOf('[') >= 0)
            {
                return resolved != null && resolved.Name == expectedName && resolved.Depth == expectedDepth
                    ? resolved
                    : null;
            }

            // This plain-path branch does its own '../' walk and returns null above the root. It
            // then searches with FindLegacyPathNodes instead of splitting the path into elements.
            var start = this;
            while (path.StartsWith("../", StringComparison.Ordinal))
            {
                start = start.Parent;
                if (start == null)
                {
                    return null;
                }

                path = path.Substring(3);
            }

            // Candidates are grouped by their own path from this node, so a node found more than
            // once, or siblings that share a name, fall into one group whose first member is kept.
            // Example: two sibling 'Item' nodes both give the path Item and count once. A child
            // named 'a.b' and a child 'a' holding 'b' give ["a.b"] and a.b, which are two groups,
            // so the path a.b throws. Take(2) is enough to tell one match from several.
            var groups = FindLegacyPathNodes(start, path)
                .Where(node => node.Name == expectedName && node.Depth == expectedDepth)
                .GroupBy(node => node.GetRelativePath(this), StringComparer.Ordinal)
                .Select(group => group.First())
                .Take(2)
                .ToList();
            if (groups.Count > 1)
            {
                throw new InvalidDataException(Properties.Resources.ResourceManager.GetString("AmbiguousSourceElementPath"));
            }

            return groups.SingleOrDefault();
        }

        /// <summary>
        /// The nodes a plain dot-separated path denotes below a start node: every
        /// child whose name matches the whole path or a leading part of it is
        /// followed, and "." or an empty path denotes the start node itself.
        /// </summary>
        private static IEnumerable<TreeNodeData> FindLegacyPathNodes(TreeNodeData start, string path)
        {
            if (path == "." || path.Length == 0)
            {
                yield return start;
            }

            foreach (var child in start.Children)
            {
                if (path == child.Name)
                {
                    yield return child;
                }
                else if (!string.IsNullOrEmpty(child.Name) && path.StartsWith(child.Name + ".", StringComparison.Ordinal))
                {
                    // A child whose name ends just before a '.' in the path is searched with the
                    // rest of the path. So with children 'a.b' and 'a', the path a.b.c is tried
                    // below both of them.
                    foreach (var node in FindLegacyPathNodes(child, path.Substring(child.Name.Length + 1)))
                    {
                        yield return node;
                    }
                }
            }
        }
        /// <summary>
        /// Walks depth first in pre-order; this node itself is not included.
        /// </summary>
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
        /// Includes this node when it matches. Matching uses the stored Depth.
        /// </summary>
        public List<TreeNodeData> GetNodesAtDepth(string targetName, int targetDepth)
        {
            var nodes = new List<TreeNodeData>();

            if (Depth == targetDepth && Name == targetName)
            {
                nodes.Add(this);
            }

            foreach (var child in Children)
            {
                nodes.AddRange(child.GetNodesAtDepth(targetName, targetDepth));
            }

            return nodes;
        }

        /// <summary>
        /// Searches outward: first this node, then its subtree, then each ancestor together with
        /// that ancestor's whole subtree, so the nearest enclosing level wins. Because subtrees go
        /// through FindSingleTreeNodeDataByName, a targetDepth of 0 returns the first depth-0 node
        /// reached, whatever its name.
        /// </summary>
        public TreeNodeData FindNodeInAncestors(string targetName, int targetDepth)
        {
            TreeNodeData current = this;
            while (current != null)
            {
                if (current.Name == targetName && current.Depth == targetDepth)
                {
                    return current;
                }
                TreeNodeData ss = this.FindSingleTreeNodeDataByName(current, targetName, targetDepth);
                if (ss != null)
                {
                    return ss;
                }

                current = current.Parent; // 移动到父节点
            }

            return null;
        }
        /// <summary>
        /// The list is in walk order: this node and its siblings first, then the parent and the
        /// parent's siblings, and so on up to the root, so the deepest level comes first.
        /// </summary>
        public List<TreeNodeData> GetAncestorsAndSiblingsSortedByDepth()
        {
            List<TreeNodeData> ancestors = new List<TreeNodeData>();

            TreeNodeData current = this;
            while (current != null)
            {
                ancestors.Add(current);
                var siblings = current.Parent?.Children ?? new List<TreeNodeData>();
                foreach (TreeNodeData ss in siblings)
                {
                    if(ss != current)
                    {
                        ancestors.Add(ss);
                    }
                }
                current = current.Parent; // 移动到父节点
            }

            return ancestors;
        }

        /// <summary>
        /// This node is excluded. After the sort the root comes first and the parent last.
        /// </summary>
        public List<TreeNodeData> GetAncestorsSortedByDepth()
        {
            List<TreeNodeData> ancestors = new List<TreeNodeData>();

            TreeNodeData current = this.Parent;
            while (current != null)
            {
                ancestors.Add(current);
                current = current.Parent; // 移动到父节点
            }

            ancestors.Sort((a, b) => a.Depth.CompareTo(b.Depth));
            return ancestors;
        }

        /// <summary>
        /// Checks proper ancestors only, by name, at any depth.
        /// </summary>
        public bool HaveAncestors(string AncestorsName)
        {
            TreeNodeData current = this.Parent;
            while (current != null)
            {
                if(current.Name == AncestorsName)
                {
                    return true;
                }
                current = current.Parent; // 移动到父节点
            }
            return false;
        }




        /// <summary>
        /// Searches in pre-order and returns the first match. When depth is 0, any node at depth 0
        /// is returned without its name being checked.
        /// </summary>
        public TreeNodeData FindSingleTreeNodeDataByName(TreeNodeData rootNode, string nodeName,int depth)
        {
            if(rootNode.Depth == depth && depth == 0)
            {
                return rootNode;
            }
            if (rootNode.Name == nodeName && rootNode.Depth == depth)
            {
                return rootNode;
            }

            foreach (var child in rootNode.Children)
            {
                var foundNode = FindSingleTreeNodeDataByName(child, nodeName, depth);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every match in pre-order. The name is always checked, including at depth 0.
        /// </summary>
        public List<TreeNodeData> FindMultiTreeNodeDataByName(TreeNodeData rootNode, string nodeName,int depth)
        {
            List<TreeNodeData> foundNodes = new List<TreeNodeData>();
            if (rootNode.Name == nodeName && rootNode.Depth == depth)
            {
                foundNodes.Add(rootNode);
            }

            foreach (var child in rootNode.Children)
            {
                foundNodes.AddRange(FindMultiTreeNodeDataByName(child, nodeName,depth));
            }

            return foundNodes;
        }
    }
}
