/*
 * Quest sort orders. Recently-updated-first is zero and therefore the default.
 */
using UnityEngine;

public enum GP_QuestSortOrder {
      SORT_ORDER_RECENTLY_UPDATED_FIRST,
      SORT_ORDER_ENDING_SOON_FIRST
}
