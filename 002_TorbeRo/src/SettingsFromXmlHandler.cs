using System.Xml;
using TorbeRo.Client.Options;

/// <summary>
/// Builds a Settings object from one XML node. The settings directory is passed alongside the node.
/// </summary>
public delegate Settings SettingsFromXmlHandler(XmlNode node, string settingsDir);
