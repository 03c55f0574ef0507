/*
 * Marker type that ItemType returns when no item type can be determined.
 */
namespace DevExpress.Maui.Core.Internal {
    sealed class UndefinedItemType { }
}
