/*
 * Price rule entity holding a script, its checksum and a set of parameters. Parameters exposes the
 * stored PriceRuleParameters through an observable list built on first read. Its change handler
 * copies every add, remove, replace and reset back into PriceRuleParameters, so the two stay in
 * step as long as edits go through Parameters.
 */
namespace Telbebex.Core.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Runtime.Serialization;
    using IModel = Telbebex.Core.Interfaces.Model;

    [DataContract]
    public class PriceRule : IModel.IPriceRule
    {
        /// <summary>
        /// Null until Parameters is first read; after that it is the editable view of the
        /// parameters.
        /// </summary>
        private ObservableCollection<IModel.IPriceRuleParameter> parameters;

        public PriceRule()
        {
            this.PriceRuleParameters = new HashSet<PriceRuleParameter>();
        }

        public int PriceRuleId { get; set; }

        public string Name { get; set; }

        public bool Status { get; set; }

        public string Script { get; set; }

        public int ScriptCheckSum { get; set; }

        public string Description { get; set; }

        public string ActionIdentifier { get; set; }

        public bool IsDeleted { get; set; }

        public virtual ICollection<PriceRuleParameter> PriceRuleParameters { get; set; }

        public ICollection<IModel.IPriceRuleParameter> Parameters
        {
            get
            {
                if (this.parameters == null)
                {
                    // The copy is made once, so items added straight to PriceRuleParameters
                    // afterwards do not appear in this list.
                    this.parameters = new ObservableCollection<IModel.IPriceRuleParameter>(
                        this.PriceRuleParameters);
                    // Subscribing after the copy keeps the initial items from being added to
                    // PriceRuleParameters a second time.
                    this.parameters.CollectionChanged += this.Parameters_CollectionChanged;
                }

                return this.parameters;
            }
        }

        /// <summary>
        /// Handles CollectionChanged event of the parameters.
        /// </summary>
        private void Parameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset, such as the one raised by Clear on the list, empties the stored set too.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.PriceRuleParameters.Clear();
            }

            // A Replace runs both branches: for example, replacing p1 with p2 first adds p2 here,
            // then removes p1 below.
            if ((e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    this.PriceRuleParameters.Add(item as PriceRuleParameter);
                }
            }

            if ((e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace) && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    this.PriceRuleParameters.Remove(item as PriceRuleParameter);
                }
            }
        }
    }
}
