/*
 * Bundles the split and whitelisted application sequences that Program parses from two
 * semicolon-separated arguments and that SplitTunnel later hands to the driver. The sequences are
 * stored as given, so a deferred LINQ query stays unevaluated until the driver call enumerates it.
 * Equality, hashing, printing and cloning act on the sequence objects themselves, not on their
 * items.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Calvelix.SplitTunnel.Models;
#nullable disable

internal sealed class ApplicationListPair : IEquatable<ApplicationListPair>
{
    private readonly IEnumerable<ApplicationInfo> _splitApps;
    private readonly IEnumerable<ApplicationInfo> _whitelistedApps;

    public ApplicationListPair(IEnumerable<ApplicationInfo> splitApps, IEnumerable<ApplicationInfo> whitelistedApps)
    {
        this._splitApps = splitApps;
        this._whitelistedApps = whitelistedApps;
    }

    public IEnumerable<ApplicationInfo> SplitApps
    {
        get { return _splitApps; }
    }

    public IEnumerable<ApplicationInfo> WhitelistedApps
    {
        get { return _whitelistedApps; }
    }

    private Type EqualityContract
    {
        get { return typeof(ApplicationListPair); }
    }

    public override string ToString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("ApplicationListPair");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException instead of overflowing the stack if nested
        // printing runs too deep.
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("SplitApps");
        builder.Append(" = ");
        // StringBuilder.Append(object) calls the sequence's ToString, which for arrays and LINQ
        // queries prints the type name rather than the listed applications.
        builder.Append(this.SplitApps);
        builder.Append(", ");
        builder.Append("WhitelistedApps");
        builder.Append(" = ");
        builder.Append(this.WhitelistedApps);
        return true;
    }

    public static bool operator !=(ApplicationListPair left, ApplicationListPair right)
    {
        return !(left == right);
    }

    public static bool operator ==(ApplicationListPair left, ApplicationListPair right)
    {
        return (object)left == (object)right || (object)left != (object)null && left.Equals(right);
    }

    public override int GetHashCode()
    {
        // Hashes the sequence objects themselves, so two pairs built from separate but identical
        // lists usually hash differently.
        return (EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295 +
                EqualityComparer<IEnumerable<ApplicationInfo>>.Default.GetHashCode(this._splitApps)) * -1521134295 +
               EqualityComparer<IEnumerable<ApplicationInfo>>.Default.GetHashCode(this._whitelistedApps);
    }

    public override bool Equals(object obj)
    {
        return this.Equals(obj as ApplicationListPair);
    }

    public bool Equals(ApplicationListPair other)
    {
        // Sequences compare through their own Equals, which for arrays and LINQ queries is
        // reference identity; a null sequence equals only another null.
        return (object)this == (object)other || (object)other != (object)null && this.EqualityContract == other.EqualityContract &&
               EqualityComparer<IEnumerable<ApplicationInfo>>.Default.Equals(this._splitApps, other._splitApps) &&
               EqualityComparer<IEnumerable<ApplicationInfo>>.Default.Equals(this._whitelistedApps, other._whitelistedApps);
    }

    public ApplicationListPair Clone()
    {
        // The clone shares the same sequence objects, so a deferred query is neither evaluated nor
        // copied here.
        return new ApplicationListPair(this);
    }

    private ApplicationListPair(ApplicationListPair original)
    {
        this._splitApps = original._splitApps;
        this._whitelistedApps = original._whitelistedApps;
    }
}
