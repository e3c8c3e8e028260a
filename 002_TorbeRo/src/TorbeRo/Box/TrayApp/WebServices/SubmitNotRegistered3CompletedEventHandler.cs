using System.CodeDom.Compiler;
using System.Web.Services.Protocols;

namespace TorbeRo.Box.TrayApp.WebServices;

[GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void SubmitNotRegistered3CompletedEventHandler(object sender, SubmitNotRegistered3CompletedEventArgs e);
