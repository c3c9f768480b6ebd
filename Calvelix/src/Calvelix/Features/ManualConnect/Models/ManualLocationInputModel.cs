/*
 * Holds the editable fields of a manual VPN location as validated reactive properties, plus an
 * IsValid flag that is true only while no field reports errors. The constructor stores the
 * starting values so ResetToInitialValues can restore them. Picking another protocol overwrites
 * the port with that protocol's default. Every property and subscription is added to one
 * CompositeDisposable, so Dispose tears them all down together.
 */
using System;
using System.Globalization;
using System.Reactive.Linq;
using Calvelix.Application.Resources;
using Calvelix.Common.ReactiveProperty;
using Calvelix.Domain.VPN;
using Calvelix.Utilities;
using Reactive.Bindings;
using Reactive.Bindings.Disposables;
using Reactive.Bindings.Extensions;

namespace Calvelix.Features.ManualConnect.Models
{
    public class ManualLocationInputModel : IDisposable
    {
        /// <summary>
        /// Starting values captured at construction and reapplied by ResetToInitialValues.
        /// </summary>
        private readonly string _initialUsername;
        private readonly string _initialPassword;
        private readonly string _initialHost;
        private readonly string _initialPort;
        private readonly ManualConnectionProtocol _initialProtocol;
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// Blank form: empty text fields and the protocol's default port, for example "1194" for
        /// OpenVpnUdp.
        /// </summary>
        public ManualLocationInputModel(ManualConnectionProtocol initialProtocol)
            : this(
                string.Empty,
                string.Empty,
                string.Empty,
                GetDefaultPort(initialProtocol.Protocol),
                initialProtocol)
        {
        }

        public ManualLocationInputModel(string username, string password, string host, string port, ManualConnectionProtocol initialProtocol)
        {
            _initialUsername = username;
            _initialPassword = password;
            _initialHost = host;
            _initialPort = port;
            _initialProtocol = initialProtocol;

            // The helper passes IgnoreInitialValidationError, so starting values are not flagged
            // at construction.
            Username = CreateValidatableReactiveProperty(username, TextPropertyValidator);
            Password = CreateValidatableReactiveProperty(password, PasswordPropertyValidator);
            Host = CreateValidatableReactiveProperty(host, TextPropertyValidator);
            Port = CreateValidatableReactiveProperty(port, NumberPropertyValidator);
            // Built after the four fields because it reads their error streams.
            IsValid = CreateIsValidProperty();

            Protocol = new ReactivePropertySlim<ManualConnectionProtocol>(initialProtocol).AddTo(_disposable);
            // Skip(1) drops the value replayed on subscription, so a supplied port such as "5000"
            // survives construction. Later protocol changes reset the port to the new default.
            Protocol.Skip(1).Subscribe(a =>
            {
                Port.Value = GetDefaultPort(a.Protocol);
            }).AddTo(_disposable);
        }

        public ReactivePropertySlim<ManualConnectionProtocol> Protocol { get; }

        public ValidatableReactiveProperty<string> Username { get; }

        public ValidatableReactiveProperty<string> Password { get; }

        public ValidatableReactiveProperty<string> Host { get; }

        public ValidatableReactiveProperty<string> Port { get; }

        public ReadOnlyReactivePropertySlim<bool> IsValid { get; }

        public void Dispose()
        {
            _disposable.Dispose();
        }

        /// <summary>
        /// Forces a check of every field, including values exempted at construction, before reading
        /// the combined flag. For example, a blank form returns false.
        /// </summary>
        public bool Validate()
        {
            Username.Validate();
            Password.Validate();
            Port.Validate();
            Host.Validate();
            return IsValid.Value;
        }

        public void ResetToInitialValues()
        {
            // Restoring the protocol may fire the port-reset subscription, so the port is restored
            // after it and keeps the initial value.
            Protocol.Value = _initialProtocol;
            Username.Value = _initialUsername;
            Password.Value = _initialPassword;
            Port.Value = _initialPort;
            Host.Value = _initialHost;
        }

        private ValidatableReactiveProperty<string> CreateValidatableReactiveProperty(string initialValue, Func<string, string?> validator)
        {
            return new ValidatableReactiveProperty<string>(
                initialValue,
                validator,
                ReactivePropertyMode.Default | ReactivePropertyMode.IgnoreInitialValidationError).AddTo(_disposable);
        }

        private ReadOnlyReactivePropertySlim<bool> CreateIsValidProperty()
        {
            // Yields true only once every field has emitted and none reports errors.
            return new IObservable<bool>[]
            {
                Username.ObserveHasErrors,
                Password.ObserveHasErrors,
                Host.ObserveHasErrors,
                Port.ObserveHasErrors,
            }.CombineLatestValuesAreAllFalse().ToReadOnlyReactivePropertySlim().AddTo(_disposable);
        }

        /// <summary>
        /// Unknown protocols get an empty port, which NumberPropertyValidator rejects.
        /// </summary>
        private static string GetDefaultPort(VpnProtocol protocol)
        {
            return protocol switch
            {
                VpnProtocol.OpenVpnTcp => 1443.ToString(CultureInfo.InvariantCulture),
                VpnProtocol.OpenVpnUdp => 1194.ToString(CultureInfo.InvariantCulture),
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Validators return null when valid, otherwise the message to show. Whitespace-only text
        /// counts as missing.
        /// </summary>
        private static string? TextPropertyValidator(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            return Texts.Generic_InputValidation_FieldRequired;
        }

        /// <summary>
        /// Passwords need only be non-empty, so "  " passes.
        /// </summary>
        private static string? PasswordPropertyValidator(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return null;
            }

            return Texts.Generic_InputValidation_FieldRequired;
        }

        /// <summary>
        /// Any text that int.TryParse accepts passes, including "0" and "-5".
        /// </summary>
        private static string? NumberPropertyValidator(string text)
        {
            if (int.TryParse(text, out _))
            {
                return null;
            }

            return Texts.Generic_InputValidation_FieldRequired;
        }
    }
}
