/*
 * Holds the main and VPN adapter addresses as one immutable value that Program builds from the
 * command line and TunnelRequest carries to the enable call. Equality, hashing, printing and
 * cloning all work field by field over the two references, in record style.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Calvelix.SplitTunnel.Models;
#nullable disable

internal sealed class AdapterIpAddressPair : IEquatable<AdapterIpAddressPair>
{
    private readonly AdapterIpAddress _main;
    private readonly AdapterIpAddress _vpn;

    public AdapterIpAddressPair(AdapterIpAddress main, AdapterIpAddress vpn)
    {
        this._main = main;
        this._vpn = vpn;
    }

    public AdapterIpAddress Main
    {
        get { return _main; }
    }

    public AdapterIpAddress Vpn
    {
        get { return _vpn; }
    }

    private Type EqualityContract
    {
        get { return typeof(AdapterIpAddressPair); }
    }

    public override string ToString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("AdapterIpAddressPair");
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
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("Main");
        builder.Append(" = ");
        builder.Append(this.Main);
        builder.Append(", ");
        builder.Append("Vpn");
        builder.Append(" = ");
        builder.Append(this.Vpn);
        return true;
    }

    public static bool operator !=(AdapterIpAddressPair left, AdapterIpAddressPair right)
    {
        return !(left == right);
    }

    public static bool operator ==(AdapterIpAddressPair left, AdapterIpAddressPair right)
    {
        // Two nulls compare equal, and a null left with a non-null right is unequal without
        // calling Equals, so neither side is dereferenced when null.
        return (object)left == (object)right || (object)left != (object)null && left.Equals(right);
    }

    public override int GetHashCode()
    {
        // Folds the type hash and both field hashes together with the multiplier, letting overflow
        // wrap; a null field contributes 0 through the default comparer.
        return (EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295 +
                EqualityComparer<AdapterIpAddress>.Default.GetHashCode(this._main)) * -1521134295 +
               EqualityComparer<AdapterIpAddress>.Default.GetHashCode(this._vpn);
    }

    public override bool Equals(object obj)
    {
        return this.Equals(obj as AdapterIpAddressPair);
    }

    public bool Equals(AdapterIpAddressPair other)
    {
        // AdapterIpAddress defines no Equals of its own, so two pairs match only when they hold
        // the very same Main and Vpn instances, not merely equal address strings.
        return (object)this == (object)other || (object)other != (object)null && this.EqualityContract == other.EqualityContract &&
               EqualityComparer<AdapterIpAddress>.Default.Equals(this._main, other._main) &&
               EqualityComparer<AdapterIpAddress>.Default.Equals(this._vpn, other._vpn);
    }

    public AdapterIpAddressPair Clone()
    {
        // Shallow copy: the clone shares the two AdapterIpAddress instances rather than copying
        // them.
        return new AdapterIpAddressPair(this);
    }

    private AdapterIpAddressPair(AdapterIpAddressPair original)
    {
        this._main = original._main;
        this._vpn = original._vpn;
    }
}
