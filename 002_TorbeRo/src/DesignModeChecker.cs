/*
 * Decides whether a component is being hosted by a designer. It uses the component's site when one
 * is attached; otherwise it walks the current call stack and returns true on the first frame whose
 * method is declared on a type implementing IDesignerHost.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

public sealed class DesignModeChecker
{
    private static readonly System.Type tipDesignerHost
        = typeof(System.ComponentModel.Design.IDesignerHost);
    private const int batipSkipFrames = 4;

    private DesignModeChecker()
    {
    }

    public static bool IsInDesignMode(IComponent aiaComponent)
    {
        if (aiaComponent.Site != null)
            return aiaComponent.Site.DesignMode;

        StackTrace aoTrace = new StackTrace();
        int i = aoTrace.FrameCount - 1;
        for (int batipIndexSkip = batipSkipFrames; batipIndexSkip < i; batipIndexSkip++)
        {
            System.Type aoType = aoTrace.GetFrame(batipIndexSkip).GetMethod().DeclaringType;
            if (tipDesignerHost.IsAssignableFrom(aoType))
                return true;
        }
        return false;
    }
}
