/*
 * Registers every bindable property of the Ticket_0 view in one static constructor, so XAML can
 * bind ticket text, price, ticket count, state flags and tap commands to it. All of them default
 * to two-way binding, so values set inside the view flow back to the bound source. Every
 * non-command property passes a static change callback, which is where the view reacts to new
 * values; the four command properties pass none.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.UserControls.Tickets
{
	public partial class Ticket_0 : ContentView
    {
        /// <summary>
        /// A static constructor runs once, before the first instance is created or any static
        /// member is used, so every property field is assigned before any binding touches it.
        /// </summary>
        static Ticket_0()
        {
            // The command properties default to null, so no command is attached until one is
            // bound, and they register no change callback.
            LeftTappedCommandProperty = BindableProperty.Create(
                nameof(LeftTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
            RightTappedCommandProperty = BindableProperty.Create(
                nameof(RightTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
            UseTappedCommandProperty = BindableProperty.Create(
                nameof(UseTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);
            ShowTappedCommandProperty = BindableProperty.Create(
                nameof(ShowTappedCommand), typeof(ICommand), typeof(Ticket_0), null, BindingMode.TwoWay);

            // The arguments run in the order default value, binding mode, validation callback,
            // change callback; passing null for validation accepts any string, null included.
            LineTextProperty = BindableProperty.Create(
                nameof(LineText),
                typeof(string),
                typeof(Ticket_0),
                null,
                BindingMode.TwoWay,
                null,
                LineTextChangedHandler);

            ServiceTextProperty = BindableProperty.Create(
                nameof(ServiceText),
                typeof(string),
                typeof(Ticket_0),
                null,
                BindingMode.TwoWay,
                null,
                ServiceTextChangedHandler);

            FareTextProperty = BindableProperty.Create(
                nameof(FareText),
                typeof(string),
                typeof(Ticket_0),
                null,
                BindingMode.TwoWay,
                null,
                FareTextChangedHandler);

            FromTextProperty = BindableProperty.Create(
                nameof(FromText),
                typeof(string),
                typeof(Ticket_0),
                null,
                BindingMode.TwoWay,
                null,
                FromTextChangedHandler);

            ToTextProperty = BindableProperty.Create(
                nameof(ToText),
                typeof(string),
                typeof(Ticket_0),
                null,
                BindingMode.TwoWay,
                null,
                ToTextChangedHandler);

            // The cast is required: a plain 0 would box as an int, which does not match the
            // decimal return type, and Xamarin.Forms rejects a default value of the wrong type.
            PriceProperty = BindableProperty.Create(
                nameof(Price),
                typeof(decimal),
                typeof(Ticket_0),
                (decimal)0,
                BindingMode.TwoWay,
                null,
                PriceChangedHandler);

            // Here a plain 0 is correct because the declared type is int.
            TicketsNumProperty = BindableProperty.Create(
                nameof(TicketsNum),
                typeof(int),
                typeof(Ticket_0),
                0,
                BindingMode.TwoWay,
                null,
                TicketsNumChangedHandler);

            // IsActivated and IsExpired share SetTicketBarColor, so the bar color is recomputed
            // when either flag changes, whatever order the two are set in.
            IsActivatedProperty = BindableProperty.Create(
                nameof(IsActivated),
                typeof(bool),
                typeof(Ticket_0),
                false,
                BindingMode.TwoWay,
                null,
                SetTicketBarColor);

            IsExpiredProperty = BindableProperty.Create(
                nameof(IsExpired),
                typeof(bool),
                typeof(Ticket_0),
                false,
                BindingMode.TwoWay,
                null,
                SetTicketBarColor);

            // IsTicketNumEnabled and IsTicketNumChangeEnabled are separate flags with their own
            // handlers, so each can be switched without the other.
            IsTicketNumEnabledProperty = BindableProperty.Create(
                nameof(IsTicketNumEnabled),
                typeof(bool),
                typeof(Ticket_0),
                false,
                BindingMode.TwoWay,
                null,
                IsTicketNumEnabledChangedHandler);

            IsTicketNumChangeEnabledProperty = BindableProperty.Create(
                nameof(IsTicketNumChangeEnabled),
                typeof(bool),
                typeof(Ticket_0),
                false,
                BindingMode.TwoWay,
                null,
                IsTicketNumChangeEnabledPropertyChangedHandler);

            // The Use and Show button flags start false, so both buttons begin disabled until a
            // binding sets them.
            IsUseButtonEnabledProperty = BindableProperty.Create(
                nameof(IsUseButtonEnabled),
                typeof(bool),
                typeof(Ticket_0),
                false,
                BindingMode.TwoWay,
                null,
                IsUseButtonEnabledChangedHandler);

            IsShowButtonEnabledProperty = BindableProperty.Create(
                nameof(IsShowButtonEnabled),
                typeof(bool),
                typeof(Ticket_0),
                false,
                BindingMode.TwoWay,
                null,
                IsShowButtonEnabledChangedHandler);

            // The validity bounds are kept as plain strings, so no date parsing or range check
            // happens at this level.
            ValidFromTextProperty = BindableProperty.Create(
                nameof(ValidFromText),
                typeof(string),
                typeof(Ticket_0),
                null,
                BindingMode.TwoWay,
                null,
                ValidFromTextChangedHandler);

            ValidToTextProperty = BindableProperty.Create(
                nameof(ValidToText),
                typeof(string),
                typeof(Ticket_0),
                null,
                BindingMode.TwoWay,
                null,
                ValidToTextChangedHandler);
        }
	}
}
