/*
 * Carries a parsed enable request: the adapter address pair, the application list pair and the
 * reverse flag, which Program reads back to call EnableSplitTunneling. Like the two pair types it
 * is immutable and record style. Its equality and hash recurse into those pairs, so they rest on
 * the same reference-based comparisons underneath.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
#nullable disable

internal sealed class TunnelRequest : IEquatable<TunnelRequest>
{
    private readonly AdapterIpAddressPair _addresses;
    private readonly ApplicationListPair _applications;
    private readonly bool _isReverse;

    public TunnelRequest(AdapterIpAddressPair addresses, ApplicationListPair applications, bool isReverse)
    {
        this._addresses = addresses;
        this._applications = applications;
        this._isReverse = isReverse;
    }

    public AdapterIpAddressPair Addresses
    {
        get { return _addresses; }
    }

    public ApplicationListPair Applications
    {
        get { return _applications; }
    }

    public bool IsReverse
    {
        get { return this._isReverse; }
    }

    private Type EqualityContract
    {
        get { return typeof(TunnelRequest); }
    }

    public override string ToString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("TunnelRequest");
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
        // Each nested pair's ToString runs this check again, so very deep nesting throws
        // InsufficientExecutionStackException rather than overflowing the stack.
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("Addresses");
        builder.Append(" = ");
        builder.Append(this.Addresses);
        builder.Append(", ");
        builder.Append("Applications");
        builder.Append(" = ");
        builder.Append(this.Applications);
        builder.Append(", ");
        builder.Append("IsReverse");
        builder.Append(" = ");
        // The nested pairs print through their own ToString, giving output such as TunnelRequest {
        // Addresses = AdapterIpAddressPair { Main = ..., Vpn = ... }, Applications = ...,
        // IsReverse = True }.
        builder.Append(this.IsReverse.ToString());
        return true;
    }

    public static bool operator !=(TunnelRequest left, TunnelRequest right)
    {
        return !(left == right);
    }

    public static bool operator ==(TunnelRequest left, TunnelRequest right)
    {
        return (object)left == (object)right || (object)left != (object)null && left.Equals(right);
    }

    public override int GetHashCode()
    {
        // Uses three fold steps for the three fields; the bool adds its own hash, so requests that
        // differ only in IsReverse usually hash differently.
        return ((EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295 +
                 EqualityComparer<AdapterIpAddressPair>.Default.GetHashCode(this._addresses)) * -1521134295 +
                EqualityComparer<ApplicationListPair>.Default.GetHashCode(this._applications)) * -1521134295 +
               EqualityComparer<bool>.Default.GetHashCode(this._isReverse);
    }

    public override bool Equals(object obj)
    {
        return this.Equals(obj as TunnelRequest);
    }

    public bool Equals(TunnelRequest other)
    {
        // The pair types compare their contents by reference, so two requests parsed separately
        // from identical command lines are unequal unless they share the same address and sequence
        // objects.
        return (object)this == (object)other || (object)other != (object)null &&
               this.EqualityContract == other.EqualityContract &&
               EqualityComparer<AdapterIpAddressPair>.Default.Equals(this._addresses, other._addresses) &&
               EqualityComparer<ApplicationListPair>.Default.Equals(this._applications, other._applications) &&
               EqualityComparer<bool>.Default.Equals(this._isReverse, other._isReverse);
    }

    public TunnelRequest Clone()
    {
        // Shallow copy: the clone shares the same two pair objects.
        return new TunnelRequest(this);
    }

    private TunnelRequest(TunnelRequest original)
    {
        this._addresses = original._addresses;
        this._applications = original._applications;
        this._isReverse = original._isReverse;
    }
}
