using System;
using System.Linq;
using System.Xml;
using DataIntegratorCommon.Utils;
using Newtonsoft.Json;

namespace DataIntegratorCommon.Common.TreeNode
{
    /// <summary>
    /// This builds name-only schema trees from XML or JSON, in which repeated siblings with the
    /// same name are merged, and full-data trees that keep values and attributes.
    /// </summary>
    public class XmlToTreeNodeConverter
    {
        /// <summary>
        /// Converts a JSON node to a tree node structure.
        /// </summary>
        /// <param name="json">The JSON string representing the node.</param>
        /// <param name="depth">The depth of the node in the tree.</param>
        /// <param name="parent">The parent node of the current node.</param>
        /// <returns>The tree node representing the JSON node.</returns>
        public TreeNodeData ConvertJsonNodeToTreeNodeStructure(string json, int depth = 0, TreeNodeData parent = null)
        {
            // JSON has no single root element, so the converter wraps it in an element named
            // "Root", which becomes the tree root.
            XmlDocument xmlDocument = JsonConvert.DeserializeXmlNode(json, "Root");

            // Convert XML node to tree node structure
            return ConvertXmlNodeToTreeNodeStructure(xmlDocument, depth, parent);
        }

        /// <summary>
        /// Converts an XML node to a tree node structure.
        /// </summary>
        /// <param name="xmlNode">The XML node to convert.</param>
        /// <param name="depth">The depth of the node in the tree.</param>
        /// <param name="parent">The parent node of the current node.</param>
        /// <returns>The tree node representing the XML node.</returns>
        public TreeNodeData ConvertXmlNodeToTreeNodeStructure(XmlNode xmlNode, int depth = 0, TreeNodeData parent = null)
        {
            // The depth and parent arguments are ignored, so the result always has the given node
            // as a root at depth 0.
            return ConvertXmlNodeToTreeNodeStructure(xmlNode);
        }

        /// <summary>
        /// Converts an XML node to a tree node structure.
        /// </summary>
        /// <param name="xmlNode">The XML node to convert.</param>
        /// <returns>The tree node representing the XML node.</returns>
        public TreeNodeData ConvertXmlNodeToTreeNodeStructure(XmlNode xmlNode)
        {
            // The root node gets the XML node's name; a document starts at its document element,
            // so the root's name is a valid element name when the tree is written back.
            xmlNode = (xmlNode as XmlDocument)?.DocumentElement ?? xmlNode;
            TreeNodeData rootNodeData = new TreeNodeData(xmlNode.Name, null);
            // Depth of root node is 0
            AddChildTreeNodeToNode(ref rootNodeData, xmlNode, 0, null);
            return rootNodeData;
        }

        /// <summary>
        /// Adds a child tree node to the given XML node.
        /// </summary>
        /// <param name="rootNodeData">The root node data.</param>
        /// <param name="xmlNode">The XML node to add the child tree node to.</param>
        /// <param name="depth">The depth of the node in the tree.</param>
        /// <param name="parent">The parent node of the current node.</param>
        public void AddChildTreeNodeToNode(ref TreeNodeData rootNodeData, XmlNode xmlNode, int depth = 0, TreeNodeData parent = null)
        {
            // Text, CDATA, comment and whitespace nodes are skipped, so the schema tree holds
            // element names only.
            if (xmlNode.NodeType == XmlNodeType.Text || xmlNode.NodeType == XmlNodeType.CDATA
                || xmlNode.NodeType == XmlNodeType.Comment || xmlNode.NodeType == XmlNodeType.Whitespace
                || xmlNode.NodeType == XmlNodeType.SignificantWhitespace)
                return;

            TreeNodeData node;
            if (depth == 0)
            {
                node = rootNodeData; // Use the existing root node
            }
            else
            {
                // Use the existing child with the same name if present, otherwise
                // create a new child and add it to parent.
                node = parent.Children.FirstOrDefault(child => child.Name == xmlNode.Name);
                if (node == null)
                {
                    // AddChild sets the parent and depth again, which gives the same values as
                    // this constructor.
                    node = new TreeNodeData(xmlNode.Name, null, parent.Depth + 1, parent);
                    parent.AddChild(node);
                }
            }

            if (xmlNode.Attributes != null)
            {
                foreach (XmlAttribute attribute in xmlNode.Attributes)
                {
                    node.AttributeNames.Add(attribute.Name);
                }
            }

            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                // The depth passed down is taken from the tree node, not from the argument, so
                // depth stays consistent with AddChild.
                AddChildTreeNodeToNode(ref rootNodeData, childNode, node.Depth + 1, node);
            }
        }

        /// <summary>
        /// Adds a child tree node to the given XML node.
        /// </summary>
        /// <param name="rootNodeData">The root node data.</param>
        /// <param name="xmlNode">The XML node to add the child tree node to.</param>
        /// <param name="depth">The depth of the node in the tree.</param>
        /// <param name="parent">The parent node of the current node.</param>
        public void AddChildTreeNodeToNode_(ref TreeNodeData rootNodeData, XmlNode xmlNode, int depth = 0, TreeNodeData parent = null)
        {
            if (xmlNode.NodeType == XmlNodeType.Text)
                return;

            TreeNodeData node = new TreeNodeData(xmlNode.Name, null, depth, parent);
            if (depth == 0)
            {
                node = rootNodeData; // Use the existing root node
            }

            if (xmlNode.Attributes != null)
            {
                foreach (XmlAttribute attribute in xmlNode.Attributes)
                {
                    node.AttributeNames.Add(attribute.Name);
                }
            }

            // Check for existing child with the same name
            if (rootNodeData.FindSingleTreeNodeDataByName(rootNodeData,node.Name,node.Depth) == null)
            {
                var temp = rootNodeData.FindSingleTreeNodeDataByName(rootNodeData, node.Parent.Name, node.Depth-1);
                if (temp != null)
                {
                    temp.AddChild(node);
                }
            }

            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                AddChildTreeNodeToNode(ref rootNodeData, childNode, depth + 1, node);
            }
        }

        /// <summary>
        /// Creates an XML document from the specified TreeNodeData object.
        /// </summary>
        /// <param name="treeNodeData">The TreeNodeData object representing the root node.</param>
        /// <returns>The XML document created from the TreeNodeData object.</returns>
        public XmlDocument CreateXmlFromTreeNodeData(TreeNodeData treeNodeData)
        {
            XmlDocument doc = new XmlDocument();
            // Only names and attribute names are written, not NodeValue, so the output is an empty
            // skeleton of elements.
            XmlElement root = doc.CreateElement(treeNodeData.Name);

            // Add attributes
            foreach (var attribute in treeNodeData.AttributeNames)
            {
                XmlAttribute xmlAttribute = doc.CreateAttribute(attribute);
                
                // An attribute name that has no stored value is written as an empty attribute.
                if (treeNodeData.Attributes.ContainsKey(attribute))
                {
                    xmlAttribute.Value = treeNodeData.Attributes[attribute];
                }
                else
                {
                    xmlAttribute.Value = string.Empty;
                }
                root.Attributes.Append(xmlAttribute);
            }

            // Add child nodes
            AddChildNodes(doc, root, treeNodeData);

            // The root is attached after its whole subtree has been built.
            doc.AppendChild(root);

            return doc;
        }

        /// <summary>
        /// Creates an XML string from the specified TreeNodeData object.
        /// </summary>
        /// <param name="treeNodeData">The TreeNodeData object to convert to XML.</param>
        /// <returns>The XML string created from the TreeNodeData object.</returns>
        public string CreateXmlStringFromTreeNodeData(TreeNodeData treeNodeData)
        {
            return (DataIntegratorUtils.ConvertXmlDocumentToFormattedString(CreateXmlFromTreeNodeData(treeNodeData)));
        }

        /// <summary>
        /// Adds child nodes to the specified XmlElement from the given TreeNodeData object.
        /// </summary>
        /// <param name="xmlDoc">The XmlDocument to which the child nodes will be added.</param>
        /// <param name="parentElement">The parent XmlElement to which the child nodes will be appended.</param>
        /// <param name="parentTreeNodeData">The TreeNodeData object representing the parent node.</param>
        private void AddChildNodes(XmlDocument xmlDoc, XmlElement parentElement, TreeNodeData parentTreeNodeData)
        {
            foreach (var child in parentTreeNodeData.Children)
            {
                XmlElement childElement = xmlDoc.CreateElement(child.Name);

                // Add attributes
                foreach (var attribute in child.AttributeNames)
                {
                    XmlAttribute xmlAttribute = xmlDoc.CreateAttribute(attribute);
                    if (child.Attributes.ContainsKey(attribute))
                    {
                        xmlAttribute.Value = child.Attributes[attribute];
                    }
                    else
                    {
                        xmlAttribute.Value = string.Empty;
                    }
                    childElement.Attributes.Append(xmlAttribute);
                }

                AddChildNodes(xmlDoc, childElement, child);

                parentElement.AppendChild(childElement);
            }
        }

        /// <summary>
        /// Converts an XML node to a tree node, including its name and value.
        /// </summary>
        /// <param name="xmlNode">The XML node to convert.</param>
        /// <param name="depth">The depth of the node in the tree.</param>
        /// <param name="parent">The parent node of the current node.</param>
        /// <returns>The tree node representing the XML node, including its name, value, and attributes.</returns>
        public TreeNodeData ConvertXmlNodeToTreeNodeFullData(XmlNode xmlNode, int depth = 0, TreeNodeData parent = null)
        {
            // InnerText includes the text of all descendants, so a parent's value is its
            // children's text joined together.
            TreeNodeData node = new TreeNodeData(xmlNode.Name, xmlNode.InnerText, depth, parent);
            if (xmlNode.Attributes != null)
            {
                foreach (XmlAttribute attribute in xmlNode.Attributes)
                {
                    // Dictionary.Add throws if an attribute name repeats. XmlNode attributes are
                    // unique by qualified name.
                    node.Attributes.Add(attribute.Name, attribute.Value);
                }
            }

            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                // Text and other non-element children become child nodes too, named by
                // XmlNode.Name, such as "#text".
                TreeNodeData childNodeData = ConvertXmlNodeToTreeNodeFullData(childNode, depth + 1, node);

                if (childNodeData != null)
                {
                    // AddChild resets the depth to the parent's depth plus one, which matches the
                    // depth passed in.
                    node.AddChild(childNodeData);
                }
            }
            return node;
        }
    }
}
