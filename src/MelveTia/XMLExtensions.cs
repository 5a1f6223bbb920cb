/*
 * Lookup helpers on XmlNode that match attributes and children by exact Name using linear scans.
 */
using System.Collections.Generic;
using System.Xml;

namespace MelveTia {
    public static class XmlExtensions {
        /// <summary>
        /// Name is compared with ==, so the match is case-sensitive and a prefixed name must
        /// include its prefix. The node must have a non-null Attributes collection, as an element
        /// does.
        /// </summary>
        public static bool HasAttribute(this XmlNode node, string atr) {
            for (int a = 0; a != node.Attributes.Count; a++) {
                if (node.Attributes[a].Name == atr) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first matching attribute's value, or null when absent, so a missing
        /// attribute can be told apart from an empty value.
        /// </summary>
        public static string GetAttribute(this XmlNode node, string atr) {
            for (int a = 0; a != node.Attributes.Count; a++) {
                if (node.Attributes[a].Name == atr) {
                    return node.Attributes[a].Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks only direct children and returns the first match in document order, or null if
        /// there is none.
        /// </summary>
        public static XmlNode GetChild(this XmlNode node, string child) {
            for (int a = 0; a != node.ChildNodes.Count; a++) {
                if (node.ChildNodes[a].Name == child) {
                    return node.ChildNodes[a];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every direct child with that name in document order, or an empty list rather
        /// than null when none match.
        /// </summary>
        public static List<XmlNode> GetChildsWithName(this XmlNode node, string child) {
            List<XmlNode> xmlL = new List<XmlNode>();

            for (int a = 0; a != node.ChildNodes.Count; a++) {
                if (node.ChildNodes[a].Name == child) {
                    xmlL.Add(node.ChildNodes[a]);
                }
            }

            return xmlL;
        }
    }
}
