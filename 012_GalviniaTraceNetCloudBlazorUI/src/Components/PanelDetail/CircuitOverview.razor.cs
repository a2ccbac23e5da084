/*
 * Builds the circuit detail pane by hand with a Blazor render tree. The pane body passes the
 * current circuit down as a cascading value and holds a header, a loading indicator when needed,
 * and a set of empty gauge placeholder divs. Below the body sits a footer with four navigation
 * buttons. Which gauge divs appear depends on the gauge types listed in CircuitDiagramDetails, and
 * each div is identified only by its id. The loading status, selected pane, settings flag, icon
 * and circuit all come from the base class. The footer buttons report clicks through SetPane,
 * except History, which calls OpenHistory.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using System.Linq;
using System;
using System.Threading.Tasks;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail
{
    public class CircuitOverview : CircuitOverviewBase
    {
        /// <summary>
        /// Sequence numbers are literal constants, so the renderer's diff can match frames between
        /// renders; keep each number tied to its call site and never compute them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GenesisPane>(0);
            builder.AddComponentParameter(1, "Class", "secondary-pane");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(paneBuilder =>
            {
                // The cascaded circuit is read again on every render, so components inside
                // BuildCircuitContent get the current CircuitDetailService.Circuit without taking
                // it as an explicit parameter.
                paneBuilder.OpenComponent<CascadingValue<CircuitDetailView>>(3);
                paneBuilder.AddComponentParameter(4, "Value", CircuitDetailService.Circuit);
                paneBuilder.AddAttribute(5, "ChildContent", (RenderFragment)BuildCircuitContent);
                paneBuilder.CloseComponent();
                paneBuilder.AddMarkupContent(27, "\r\n\r\n    ");
                paneBuilder.OpenComponent<GenesisPaneFooter>(28);
                paneBuilder.AddAttribute(29, "ChildContent", (RenderFragment)BuildFooter);
                paneBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildCircuitContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CircuitOverviewHeader>(6);
            builder.AddComponentParameter(7, "CircuitNavigated", EventCallback.Factory.Create<NavigationOption>(this, CircuitNavigated));
            builder.CloseComponent();

            // The Loading component is drawn for every status except Loaded and is given
            // ErrorMessage and ReloadData. The body below is still rendered either way, so the
            // gauges can appear alongside it.
            if (LoadingStatus != LoadingStatus.Loaded)
            {
                builder.OpenComponent<Loading>(8);
                builder.AddComponentParameter(9, "LoadingStatus", LoadingStatus);
                builder.AddComponentParameter(10, "ErrorMessage", ErrorMessage);
                builder.AddComponentParameter(11, "ReloadData", (Action)ReloadData);
                builder.CloseComponent();
            }

            builder.OpenComponent<GenesisPaneBody>(12);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildGauges);
            builder.CloseComponent();
        }

        private void BuildGauges(RenderTreeBuilder builder)
        {
            // A disabled circuit renders an empty body, with neither the waiting message nor any
            // gauge container.
            if (!CircuitDetailService.Circuit.IsNotDisabled)
            {
                return;
            }

            // A null detail object and an empty gauge list both show the Awaiting readings
            // message. This null check must stay ahead of HasGauge, because HasGauge dereferences
            // CircuitDiagramDetails without checking it.
            if (CircuitDiagramDetails == null || !CircuitDiagramDetails.Gauges.Any())
            {
                builder.AddMarkupContent(26, "<div class=\"m-auto p-5 w-50\" style=\"text-align:center\"><p class=\"ellipsis\">\r\n                            Awaiting readings\r\n                        </p></div>");
                return;
            }

            // Each call scans the gauge list again, so the eight type checks below make up to
            // eight passes over it.
            bool HasGauge(GaugeDiagramType type) => CircuitDiagramDetails.Gauges.Any(g => g.Type == type);

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "circuit-overview-container");

            // The two temperature variants differ only in size and margin. Each is added on its
            // own, so a list holding both types emits both divs.
            if (HasGauge(GaugeDiagramType.Temperature))
            {
                builder.AddMarkupContent(16, "<div id=\"temperature-gauge\" class=\"w-75 m-auto h-50 row justify-content-center\"></div>");
            }
            if (HasGauge(GaugeDiagramType.TemperatureAvg))
            {
                builder.AddMarkupContent(17, "<div id=\"temperature-gauge\" class=\"w-100 mx-auto justify-content-center\" style=\"margin-top:100px; height: 300px\"></div>");
            }

            bool hasCurrent = HasGauge(GaugeDiagramType.Current);
            bool hasGroundCurrent = HasGauge(GaugeDiagramType.GroundCurrent);
            // When both current types exist, they share one row that splits into two half-width
            // columns from the small breakpoint upward and stacks below it. With only one of them,
            // it gets a single three-quarter-width div. For example, gauges {Current, Voltage}
            // give a lone current div here and a lone voltage div in the next block.
            if (hasCurrent && hasGroundCurrent)
            {
                builder.AddMarkupContent(18, "<div class=\"row m-auto w-100 h-50 border-top\"><div id=\"current-gauge\" class=\"h-100 w-100 col-12 col-sm-6 border-right p-0\"></div>\r\n                                <div id=\"ground-current-gauge\" class=\"h-100 w-100 col-12 col-sm-6 p-0\"></div></div>");
            }
            else if (hasCurrent)
            {
                builder.AddMarkupContent(19, "<div id=\"current-gauge\" class=\"w-75 h-50 my-auto row justify-content-center border-top\"></div>");
            }
            else if (hasGroundCurrent)
            {
                builder.AddMarkupContent(20, "<div id=\"ground-current-gauge\" class=\"w-75 h-50 my-auto row justify-content-center border-top\"></div>");
            }

            bool hasResistance = HasGauge(GaugeDiagramType.Resistance);
            bool hasVoltage = HasGauge(GaugeDiagramType.Voltage);
            // This block applies the same pairing rule to resistance and voltage. With both
            // present they share a bordered row; with only one, it gets its own div.
            if (hasResistance && hasVoltage)
            {
                builder.AddMarkupContent(21, "<div class=\"row m-auto w-100 h-50 border-top\"><div id=\"resistance-gauge\" class=\"h-100 w-100 col-12 col-sm-6 border-right p-0\"></div>\r\n                                <div id=\"voltage-gauge\" class=\"h-100 w-100 col-12 col-sm-6 m-auto \"></div></div>");
            }
            else if (hasResistance)
            {
                builder.AddMarkupContent(22, "<div id=\"resistance-gauge\" class=\"w-75 h-50 my-auto row justify-content-center border-top\"></div>");
            }
            else if (hasVoltage)
            {
                builder.AddMarkupContent(23, "<div id=\"voltage-gauge\" class=\"w-75 h-50 my-auto row justify-content-center border-top\"></div>");
            }

            // Limiter and power have no pairing, and each is added whenever its type is in the
            // list.
            if (HasGauge(GaugeDiagramType.Limiter))
            {
                builder.AddMarkupContent(24, "<div id=\"limiter-gauge\" class=\"w-75 h-50 my-auto row justify-content-center border-top\"></div>");
            }
            if (HasGauge(GaugeDiagramType.Power))
            {
                builder.AddMarkupContent(25, "<div id=\"power-gauge\" class=\"w-75 h-50 my-auto row justify-content-center border-top\"></div>");
            }

            // This closes the container opened before the temperature checks. Every branch in
            // between only adds markup, so the open and close calls stay balanced.
            builder.CloseElement();
        }

        private void BuildFooter(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CircleNavigationButton>(30);
            builder.AddComponentParameter(31, "Text", "Circuit Details");
            // When InvalidSettings is true, text-danger is added to the chip icon's classes;
            // otherwise the icon keeps its plain classes.
            builder.AddComponentParameter(32, "Icon", InvalidSettings ? "text-danger mdi mdi-chip" : "mdi mdi-chip");
            builder.AddComponentParameter(33, "ActionName", NavigationOption.CircuitDetails);
            builder.AddComponentParameter(34, "SelectedPane", SelectedPane);
            // The cast selects the Task-returning overload of EventCallback.Factory.Create, so the
            // asynchronous SetPane is awaited when the button raises ActionNameChanged.
            builder.AddComponentParameter(35, "ActionNameChanged", EventCallback.Factory.Create<NavigationOption>(this, (Func<NavigationOption, Task>)SetPane));
            builder.CloseComponent();
            builder.AddMarkupContent(36, "\r\n\r\n        ");

            builder.OpenComponent<CircleNavigationButton>(37);
            builder.AddComponentParameter(38, "Text", "ISO");
            builder.AddComponentParameter(39, "Icon", "mdi mdi-vector-radius");
            builder.AddComponentParameter(40, "ActionName", NavigationOption.Isometrics);
            builder.AddComponentParameter(41, "SelectedPane", SelectedPane);
            builder.AddComponentParameter(42, "ActionNameChanged", EventCallback.Factory.Create<NavigationOption>(this, (Func<NavigationOption, Task>)SetPane));
            builder.CloseComponent();
            builder.AddMarkupContent(43, "\r\n            ");

            builder.OpenComponent<CircleNavigationButton>(44);
            builder.AddComponentParameter(45, "Text", "History");
            // The History icon class is built at render time by prefixing the base-class icon
            // value with mdi.
            builder.AddComponentParameter(46, "Icon", "mdi " + icon);
            builder.AddComponentParameter(47, "ActionName", NavigationOption.History);
            builder.AddComponentParameter(48, "SelectedPane", SelectedPane);
            // Unlike the other three buttons, History reports its click through OpenHistory
            // instead of SetPane.
            builder.AddComponentParameter(49, "ActionNameChanged", EventCallback.Factory.Create<NavigationOption>(this, (Func<NavigationOption, Task>)OpenHistory));
            builder.CloseComponent();
            builder.AddMarkupContent(50, "\r\n        ");

            builder.OpenComponent<CircleNavigationButton>(51);
            builder.AddComponentParameter(52, "Text", "Notes");
            builder.AddComponentParameter(53, "Icon", "mdi mdi-clipboard-text-outline");
            builder.AddComponentParameter(54, "ActionName", NavigationOption.Notes);
            builder.AddComponentParameter(55, "SelectedPane", SelectedPane);
            builder.AddComponentParameter(56, "ActionNameChanged", EventCallback.Factory.Create<NavigationOption>(this, (Func<NavigationOption, Task>)SetPane));
            builder.CloseComponent();
        }
    }
}
