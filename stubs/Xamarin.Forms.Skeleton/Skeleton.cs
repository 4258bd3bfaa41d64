// Stand-in for Xamarin.Forms.Skeleton (no registry serves it): the attached properties the blog
// page sets on a view while its content loads.
using System;
using Xamarin.Forms;

namespace Xamarin.Forms.Skeleton
{
    public static class Skeleton
    {
        /// <summary>
        /// Setting IsBusy in this stub only stores the value and nothing else runs, unlike the
        /// library's Skeleton, which restyles and animates the view while it is busy.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.CreateAttached("IsBusy", typeof(bool), typeof(Skeleton), false);
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(Skeleton), Color.Default);
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.CreateAttached("Animation", typeof(BaseAnimation), typeof(Skeleton), null);

        public static bool GetIsBusy(BindableObject b) => (bool)b.GetValue(IsBusyProperty);
        public static void SetIsBusy(BindableObject b, bool value) => b.SetValue(IsBusyProperty, value);
        public static Color GetBackgroundColor(BindableObject b) => (Color)b.GetValue(BackgroundColorProperty);
        public static void SetBackgroundColor(BindableObject b, Color value) => b.SetValue(BackgroundColorProperty, value);
        public static BaseAnimation GetAnimation(BindableObject b) => (BaseAnimation)b.GetValue(AnimationProperty);
        public static void SetAnimation(BindableObject b, BaseAnimation value) => b.SetValue(AnimationProperty, value);
    }

    public enum AnimationTypes { None, Fade, Beat, HorizontalShake, VerticalShake }

    public class BaseAnimation
    {
        public AnimationTypes Type { get; set; }
    }

    public class DefaultAnimation : Xaml.IMarkupExtension<BaseAnimation>
    {
        public AnimationTypes Source { get; set; }

        public BaseAnimation ProvideValue(IServiceProvider serviceProvider) => new BaseAnimation { Type = Source };

        object Xaml.IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
