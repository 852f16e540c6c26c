#pragma warning disable 1591

namespace LobbyAndroid
{
	public partial class Resource
	{
		// The fields of the styleables that the designer file fills in
		public partial class Styleable
		{
			/// <summary>
			/// Each array is static, so one value is shared by the whole app. Indexing an array
			/// before it is assigned throws a NullReferenceException.
			/// </summary>
			public static int[] ActionBar;

			public static int[] ActionBarLayout;

			public static int[] ActionMenuItemView;

			public static int[] ActionMenuView;

			public static int[] ActionMode;

			public static int[] ActivityChooserView;

			public static int[] AlertDialog;

			public static int[] AnimatedStateListDrawableCompat;

			public static int[] AnimatedStateListDrawableItem;

			public static int[] AnimatedStateListDrawableTransition;

			public static int[] AppCompatImageView;

			public static int[] AppCompatSeekBar;

			public static int[] AppCompatTextHelper;

			public static int[] AppCompatTextView;

			public static int[] AppCompatTheme;

			public static int[] ButtonBarLayout;

			public static int[] CardView;

			public static int[] ColorStateListItem;

			public static int[] CompoundButton;

			public static int[] com_facebook_like_view;

			public static int[] CoordinatorLayout;

			/// <summary>
			/// This is a separate field from CoordinatorLayout, not part of that array.
			/// </summary>
			public static int[] CoordinatorLayout_Layout;

			public static int[] DrawerArrowToggle;

			public static int[] FontFamily;

			public static int[] FontFamilyFont;

			public static int[] GradientColor;

			public static int[] GradientColorItem;

			public static int[] LinearLayoutCompat;

			public static int[] LinearLayoutCompat_Layout;

			public static int[] ListPopupWindow;

			public static int[] LoadingImageView;

			public static int[] MenuGroup;

			public static int[] MenuItem;

			public static int[] MenuView;

			public static int[] PopupWindow;

			public static int[] PopupWindowBackgroundState;

			public static int[] RecycleListView;

			public static int[] SearchView;

			public static int[] SignInButton;

			public static int[] Spinner;

			public static int[] StateListDrawable;

			public static int[] StateListDrawableItem;

			public static int[] SwitchCompat;

			public static int[] TextAppearance;

			public static int[] Toolbar;

			/// <summary>
			/// Inside Resource.Styleable, the simple name View refers to this int array field, not
			/// to any type with the same name.
			/// </summary>
			public static int[] View;

			public static int[] ViewBackgroundHelper;

			public static int[] ViewStubCompat;
		}
	}
}
#pragma warning restore 1591
