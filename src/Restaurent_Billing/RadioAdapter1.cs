/*
 * Binds a list of spinnerdata to rows that show either a checkbox or a radio button, depending on
 * kind. Checkbox clicks write "1" or "0" back into the item's ccid in the caller's own list. Radio
 * clicks copy the chosen item into variables, MainActivity.tablename or ItemActivity's static text
 * fields. The static clicked flag is reset whenever an adapter is built and is set only by COMPANY
 * and TABLE picks.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using KOT;

namespace Restaurent_Billing
{
    class RadioAdapter1 : RecyclerView.Adapter
    {
        /// <summary>
        /// The same list object is handed to every holder, so checkbox changes reach the caller's
        /// list.
        /// </summary>
        List<spinnerdata> items;
        string kind;

        public RadioAdapter1(List<spinnerdata> items, string kind)
        {
            this.items = items;
            this.kind = kind;
            RadioAdapter1ViewHolder.clicked = false;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.RadioAdapterLayout, parent, false);
            return new RadioAdapter1ViewHolder(itemView, items, kind);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            var holder = viewHolder as RadioAdapter1ViewHolder;
            // "INSTRUCTION" and "SALES" rows show a checkbox; every other kind shows a radio
            // button.
            bool check = kind == "INSTRUCTION" || kind == "SALES";
            holder.txtCaption.Text = items[position].Name;
            holder.radio.Visibility = check ? ViewStates.Gone : ViewStates.Visible;
            holder.check.Visibility = check ? ViewStates.Visible : ViewStates.Gone;
            // SALES counts any ccid other than "0" as checked, e.g. "12.5"; other kinds check only
            // "1".
            holder.check.Checked = kind == "SALES" ? items[position].ccid != "0" : items[position].ccid == "1";
        }

        public override int ItemCount
        {
            get
            {
                return items.Count;
            }
        }
    }

    public class RadioAdapter1ViewHolder : RecyclerView.ViewHolder
    {
        public static bool clicked;
        public RadioButton radio { get; set; }
        public CheckBox check { get; set; }
        public TextView txtCaption { get; set; }

        public RadioAdapter1ViewHolder(View itemView, List<spinnerdata> items, string kind) : base(itemView)
        {
            radio = itemView.FindViewById<RadioButton>(Resource.Id.idRadio);
            check = itemView.FindViewById<CheckBox>(Resource.Id.idCheck);
            txtCaption = itemView.FindViewById<TextView>(Resource.Id.idCaption);
            // AdapterPosition is read at click time because a holder is rebound to other positions
            // as the list scrolls.
            check.Click += (sender, e) => items[AdapterPosition].ccid = check.Checked ? "1" : "0";
            radio.Click += (sender, e) =>
            {
                var item = items[AdapterPosition];
                if (kind == "COMPANY")
                {
                    variables.mCompanyCode = item.ccid;
                    variables.mCompanyName = item.Name;
                    clicked = true;
                }
                else if (kind == "TABLE")
                {
                    MainActivity.tablename = item.Name;
                    clicked = true;
                }
                else if (kind == "ROOM")
                {
                    // ROOM only sets the text; no room id is stored.
                    ItemActivity.txtRoom.Text = item.Name;
                }
                else if (kind == "CHAIR")
                {
                    ItemActivity.txtChair.Text = item.Name;
                    variables.mChairID = item.Id;
                }
                else
                {
                    // Any kind not named above stores the item as the table to shift to.
                    variables.mTableIDToShift = item.Id;
                    variables.mTableNameToShift = item.Name;
                }
            };
        }
    }
}
