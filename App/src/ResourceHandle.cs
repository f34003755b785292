/*
 * Stand-in for the obfuscator's method interpreter (PLAN.md decision 3). The licence bodies were
 * turned into bytecode for an interpreter, and neither the interpreter nor its bytecode resource
 * exists; none is written. Every virtualised body throws NotSupportedException, so the first use
 * of LicenseInfo fails and the licence gate in Program.Main lets nothing start.
 */
using System;
using System.IO;

internal sealed class ResourceHandle
{
    private readonly FieldSnapshot opcodes;

    public ResourceHandle(FieldSnapshot opcodes)
    {
        this.opcodes = opcodes;
    }

    public object InvokeMethod(Stream code, string methodId, object[] arguments)
    {
        throw new NotSupportedException("The licence code runs in an interpreter that is not part of this build (method \"" + methodId + "\", " + opcodes.GetSortedEntries().Length + " opcodes).");
    }

    public void CallMethod(Stream code, string methodId, object[] arguments)
    {
        InvokeMethod(code, methodId, arguments);
    }
}
