using System.Xml;
using TorbeRo.Client.Options;

/// <summary>
/// Builds a Settings object from one XML node. The master password that decrypts its secrets is
/// passed alongside the node.
/// </summary>
public delegate Settings SettingsFromXmlHandler(XmlNode node, string masterPassword);
