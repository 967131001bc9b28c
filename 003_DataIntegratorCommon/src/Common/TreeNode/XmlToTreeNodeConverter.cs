/*
 * Turns XML, or JSON by way of XML, into TreeNodeData trees of two shapes, and writes trees back
 * out as XML. The structure conversion merges same-named sibling elements into one node and keeps
 * only attribute names, which yields an outline of the document's shape. The full-data conversion
 * copies every node with its inner text, raw value and attribute values. CreateXmlFromTreeNodeData
 * rebuilds an XmlDocument and leaves out nodes whose names start with '#'.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DataIntegratorCommon.Utils;
using Newtonsoft.Json;

namespace DataIntegratorCommon.Common.TreeNode
{
    public class XmlToTreeNodeConverter
    {
        /// <summary>
        /// The JSON is wrapped in an element named "Root" inside an XmlDocument, and that element
        /// becomes the tree's root.
        /// </summary>
        public TreeNodeData ConvertJsonNodeToTreeNodeStructure(string json, int depth = 0, TreeNodeData parent = null)
        {
            // The depth and parent arguments are ignored by the overload called here, so the
            // result is always a depth-0 root with no parent.
            XmlDocument xmlDocument = JsonConvert.DeserializeXmlNode(json, "Root");
            return ConvertXmlNodeToTreeNodeStructure(xmlDocument, depth, parent);
        }

        /// <summary>
        /// Ignores depth and parent and calls the one-argument overload.
        /// </summary>
        public TreeNodeData ConvertXmlNodeToTreeNodeStructure(XmlNode xmlNode, int depth = 0, TreeNodeData parent = null)
        {
            return ConvertXmlNodeToTreeNodeStructure(xmlNode);
        }

        /// <summary>
        /// The result always has Depth 0 and no parent. A document starts at its document element,
        /// whose name is a valid element name when the tree is written back.
        /// </summary>
        public TreeNodeData ConvertXmlNodeToTreeNodeStructure(XmlNode xmlNode)
        {
            xmlNode = (xmlNode as XmlDocument)?.DocumentElement ?? xmlNode;
            //加入根节点处理
            TreeNodeData treeNode = new TreeNodeData(xmlNode.Name, null, 0, null);
            // Depth 0 makes AddChildTreeNodeToNode fill this root itself instead of creating a
            // child node for the element.
            AddChildTreeNodeToNode(ref treeNode, xmlNode, 0, null);
            return treeNode;
        }

        /// <summary>
        /// A child element reuses the parent's existing child with the same name, so repeated
        /// elements merge into one node and their attribute names and children accumulate. Example:
        /// &lt;Items&gt;&lt;Item a="1"/&gt;&lt;Item b="2"/&gt;&lt;/Items&gt; gives Items with a
        /// single Item whose AttributeNames are a and b. Text nodes are dropped and no values are
        /// stored. Other non-element nodes, such as comments, become children named like
        /// '#comment'. Depth 0 is only for the root; any other depth needs a parent.
        /// </summary>
        public void AddChildTreeNodeToNode(ref TreeNodeData rootNodeData, XmlNode xmlNode, int depth = 0, TreeNodeData parent = null)
        {
            if (xmlNode.NodeType == XmlNodeType.Text)
            {
                // 不将text加入到treenode中
                return;
            }
            else
            {
                TreeNodeData treeNode;
                if (depth == 0)
                {
                    treeNode = rootNodeData;
                }
                else
                {
                    // Names are compared only among this parent's own children, so merging happens
                    // per parent, not across the whole tree.
                    TreeNodeData treeNodeData = parent.Children.FirstOrDefault(child => (child.Name == xmlNode.Name) );
                    if (treeNodeData != null)
                        treeNode = treeNodeData;
                    else
                    {
                        treeNode = new TreeNodeData(xmlNode.Name, null, parent.Depth + 1, parent);
                        parent.AddChild(treeNode);
                    }
                }

                if (xmlNode.Attributes != null)
                {
                    foreach (XmlAttribute attribute in xmlNode.Attributes)
                    {
                        treeNode.AttributeNames.Add(attribute.Name);
                    }
                }



                // 继续递归添加子节点
                foreach (XmlNode childNode in xmlNode.ChildNodes)
                {
                    AddChildTreeNodeToNode(ref rootNodeData, childNode, treeNode.Depth + 1, treeNode);
                }
            }
		}

        /// <summary>
        /// Looks across the whole tree for a node with the same name and depth. If none exists, it
        /// attaches the new node under the first node found with its parent's name one level up.
        /// Its recursion continues in AddChildTreeNodeToNode.
        /// </summary>
        public void AddChildTreeNodeToNode_(ref TreeNodeData rootNodeData, XmlNode xmlNode, int depth = 0, TreeNodeData parent = null)
        {
            if (xmlNode.NodeType == XmlNodeType.Text)
            {
                // 不将text加入到treenode中
                return;
            }

            // 创建当前节点的TreeNode
            TreeNodeData treeNode = new TreeNodeData(xmlNode.Name, null, depth, parent);
            if (depth == 0)
            {
                treeNode = rootNodeData;
            }

            // 添加当前节点的属性
            if (xmlNode.Attributes != null)
            {
                foreach (XmlAttribute attribute in xmlNode.Attributes)
                {
                    treeNode.AttributeNames.Add(attribute.Name);
                }
            }

            // 检查有没有depth与节点名称一样的树枝
            TreeNodeData existingNode = rootNodeData.FindSingleTreeNodeDataByName(rootNodeData, treeNode.Name, treeNode.Depth);
            if (existingNode == null)
            {
                //添加节点
                TreeNodeData parentNode = rootNodeData.FindSingleTreeNodeDataByName(rootNodeData, treeNode.Parent.Name, treeNode.Depth - 1);
                if (parentNode != null)
                {
                    parentNode.AddChild(treeNode);
                }
            }

            // 继续递归添加子节点
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                AddChildTreeNodeToNode(ref rootNodeData, childNode, depth + 1, treeNode);
            }
        }

        /// <summary>
        /// An attribute name with no entry in Attributes, as in trees from the structure
        /// conversion, is written with an empty value. The '#' skip applies only below the root.
        /// </summary>
        public XmlDocument CreateXmlFromTreeNodeData(TreeNodeData treeNodeData)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement rootElement = xmlDoc.CreateElement(treeNodeData.Name);

            // 添加属性
            foreach (var attributeKeyValuePair in treeNodeData.AttributeNames)
            {
                XmlAttribute attribute = xmlDoc.CreateAttribute(attributeKeyValuePair);
                if(treeNodeData.Attributes.ContainsKey(attributeKeyValuePair))
                {
                    attribute.Value = treeNodeData.Attributes[attributeKeyValuePair];
                }
                else
                {
                    attribute.Value = string.Empty;
                }

                rootElement.Attributes.Append(attribute);
            }

            // 递归添加子节点
            AddChildNodes(xmlDoc, rootElement, treeNodeData);

            xmlDoc.AppendChild(rootElement);
            return xmlDoc;
        }

        public string CreateXmlStringFromTreeNodeData(TreeNodeData treeNodeData)
        {
            return DataIntegratorUtils.ConvertXmlDocumentToFormattedString(CreateXmlFromTreeNodeData(treeNodeData));
        }

        private void AddChildNodes(XmlDocument xmlDoc, XmlElement parentElement, TreeNodeData parentTreeNodeData)
        {
            foreach (TreeNodeData childTreeNodeData in parentTreeNodeData.Children)
            {
                // Comment, CDATA, whitespace and text nodes have no element name and are not written.
                if (childTreeNodeData.Name.StartsWith("#", System.StringComparison.Ordinal))
                    continue;
                // A node skipped above also leaves out its whole subtree, because the recursion
                // never runs for it.
                XmlElement childElement = xmlDoc.CreateElement(childTreeNodeData.Name);

                // 添加属性
                foreach (var attributeKeyValuePair in childTreeNodeData.AttributeNames)
                {
                    XmlAttribute attribute = xmlDoc.CreateAttribute(attributeKeyValuePair);
					if (childTreeNodeData.Attributes.ContainsKey(attributeKeyValuePair))
					{
						attribute.Value = childTreeNodeData.Attributes[attributeKeyValuePair];
					}
					else
					{
						attribute.Value = string.Empty;
					}

					childElement.Attributes.Append(attribute);
                }

                // 递归添加子子节点
                AddChildNodes(xmlDoc, childElement, childTreeNodeData);

                // 将子节点添加到父节点
                parentElement.AppendChild(childElement);
            }
        }

        /// <summary>
        /// Copies nodes one for one, without merging. Text nodes become '#text' children, NodeValue
        /// takes InnerText, and attribute values go into Attributes. Example:
        /// &lt;A&gt;&lt;B&gt;1&lt;/B&gt;&lt;B&gt;2&lt;/B&gt;&lt;/A&gt; gives A with NodeValue 12
        /// and two B children, each holding one '#text' child. A document passed in is not
        /// unwrapped, so it becomes a root named '#document'.
        /// </summary>
        public TreeNodeData ConvertXmlNodeToTreeNodeFullData(XmlNode xmlNode, int depth = 0, TreeNodeData parent = null)
        {
                TreeNodeData treeNode = new TreeNodeData(xmlNode.Name, xmlNode.InnerText, depth, parent);
                treeNode.HasRawValue = true;
                // xsi:nil="true" marks a null value; substituting a string
                // would write the marker back out on a typed XML target
                var nilAttribute = xmlNode.Attributes?["nil", "http://www.w3.org/2001/XMLSchema-instance"]?.Value;
                treeNode.RawValue = nilAttribute == "true" || nilAttribute == "1"
                    ? (object)System.DBNull.Value
                    : xmlNode.InnerText;
                if (xmlNode.Attributes != null)
                {
                    foreach (XmlAttribute attribute in xmlNode.Attributes)
                    {
                        treeNode.Attributes.Add(attribute.Name, attribute.Value);
                    }
                }

                // 继续递归添加子节点
                foreach (XmlNode childNode in xmlNode.ChildNodes)
                {
                    TreeNodeData childTreeNode = ConvertXmlNodeToTreeNodeFullData(childNode, depth + 1, treeNode);
                    if (childTreeNode != null)
                    {
                        // AddChild sets the same parent, and the same depth plus one, that the
                        // constructor already received.
                        treeNode.AddChild(childTreeNode);
                    }
                }

                return treeNode;
        }

    }
}
