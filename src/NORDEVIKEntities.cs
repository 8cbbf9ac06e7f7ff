namespace NORDEVIK
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration.Conventions;
    
    public partial class NORDEVIKEntities : DbContext
    {
        /// <summary>
        /// Uses the connection string named NORDEVIKEntities from the application config.
        /// </summary>
        public NORDEVIKEntities()
            : base("name=NORDEVIKEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Tables without an explicit schema map to dbo.
            modelBuilder.HasDefaultSchema("dbo");
            // Table names equal class names: Devs maps to table Devs and DevJobs to DevJobs, with
            // no plural added.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // Required one-to-many relations get no cascade delete in the model. Removing a parent
            // that still has dependents is left to the database's own foreign keys.
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();

            // Keys named UserId, RoleId, ApplicationId or PathId are not picked up by the Id
            // convention, so each is declared here. Entities with a property named ID get their
            // key by convention.
            modelBuilder.Entity<aspnet_Applications>().HasKey(x => x.ApplicationId);
            modelBuilder.Entity<aspnet_Users>().HasKey(x => x.UserId);
            modelBuilder.Entity<aspnet_Roles>().HasKey(x => x.RoleId);
            // Membership and Profile rows use the user's UserId as their own key, which gives the
            // one-to-one links configured below.
            modelBuilder.Entity<aspnet_Membership>().HasKey(x => x.UserId);
            modelBuilder.Entity<aspnet_Profile>().HasKey(x => x.UserId);
            modelBuilder.Entity<aspnet_Paths>().HasKey(x => x.PathId);
            // Every user and role belongs to exactly one application through ApplicationId.
            modelBuilder.Entity<aspnet_Users>().HasRequired(x => x.aspnet_Applications).WithMany(x => x.aspnet_Users).HasForeignKey(x => x.ApplicationId);
            modelBuilder.Entity<aspnet_Roles>().HasRequired(x => x.aspnet_Applications).WithMany(x => x.aspnet_Roles).HasForeignKey(x => x.ApplicationId);
            modelBuilder.Entity<aspnet_Membership>().HasRequired(x => x.aspnet_Applications).WithMany(x => x.aspnet_Membership).HasForeignKey(x => x.ApplicationId);
            modelBuilder.Entity<aspnet_Paths>().HasRequired(x => x.aspnet_Applications).WithMany(x => x.aspnet_Paths).HasForeignKey(x => x.ApplicationId);
            // Each Membership and Profile row requires a user, while a user may have neither.
            modelBuilder.Entity<aspnet_Membership>().HasRequired(x => x.aspnet_Users).WithOptional(x => x.aspnet_Membership);
            modelBuilder.Entity<aspnet_Profile>().HasRequired(x => x.aspnet_Users).WithOptional(x => x.aspnet_Profile);
            // Optional relation, so personalization rows may have a null UserId.
            modelBuilder.Entity<aspnet_PersonalizationPerUser>().HasOptional(x => x.aspnet_Users).WithMany(x => x.aspnet_PersonalizationPerUser).HasForeignKey(x => x.UserId);
            // Many-to-many over the existing aspnet_UsersInRoles table with columns UserId and
            // RoleId. Include("aspnet_Roles") loads roles through this mapping.
            modelBuilder.Entity<aspnet_Users>().HasMany(x => x.aspnet_Roles).WithMany(x => x.aspnet_Users)
                .Map(m => m.ToTable("aspnet_UsersInRoles").MapLeftKey("UserId").MapRightKey("RoleId"));

            // CustomerID does not match the key convention, so the key is set here.
            modelBuilder.Entity<Customers>().HasKey(x => x.CustomerID);
            modelBuilder.Entity<CustomersRequests>().HasRequired(x => x.Customers).WithMany(x => x.CustomersRequests).HasForeignKey(x => x.refCustomer);
            modelBuilder.Entity<CustomerRequestsInfo>().HasRequired(x => x.CustomersRequests).WithMany(x => x.CustomerRequestsInfo).HasForeignKey(x => x.refRequests);

            // The foreign keys are ref-prefixed columns that EF would not infer, so each relation
            // names its column. Without this EF would expect columns such as Requests_ID.
            modelBuilder.Entity<DepotValueinRequest>().HasRequired(x => x.Requests).WithMany(x => x.DepotValueinRequest).HasForeignKey(x => x.refRequest);
            // RefregeratorDepoSectionsInfo has no collection back to these rows, hence WithMany()
            // without an argument.
            modelBuilder.Entity<DepotValueinRequest>().HasRequired(x => x.RefregeratorDepoSectionsInfo).WithMany().HasForeignKey(x => x.refCellValue);
            modelBuilder.Entity<DWValuesinRequest>().HasRequired(x => x.Requests).WithMany(x => x.DWValuesinRequest).HasForeignKey(x => x.refRequest);
            modelBuilder.Entity<RequestsComments>().HasRequired(x => x.Requests).WithMany(x => x.RequestsComments).HasForeignKey(x => x.refRequest);
            modelBuilder.Entity<MorojoneRequestsHistory>().HasRequired(x => x.RequestsHistory).WithMany(x => x.MorojoneRequestsHistory).HasForeignKey(x => x.refRequest);
            modelBuilder.Entity<RaznoeRequestsHistory>().HasRequired(x => x.RequestsHistory).WithMany(x => x.RaznoeRequestsHistory).HasForeignKey(x => x.refRequest);
            modelBuilder.Entity<RequestsHistoryComments>().HasRequired(x => x.RequestsHistory).WithMany(x => x.RequestsHistoryComments).HasForeignKey(x => x.refRequest);

            // A cell detail points both to its warehouse and to its cell, and both relations are
            // required.
            modelBuilder.Entity<DryWarehouseCellsDetails>().HasRequired(x => x.DryWarehouse).WithMany(x => x.DryWarehouseCellsDetails).HasForeignKey(x => x.refDryWareHouse);
            modelBuilder.Entity<DryWarehouseCellsDetails>().HasRequired(x => x.DryWarehouseCellsInfo).WithMany(x => x.DryWarehouseCellsDetails).HasForeignKey(x => x.refDryWareHouseCellsInfo);
            modelBuilder.Entity<DryWarehouseCellsInfo>().HasRequired(x => x.DryWarehouse).WithMany(x => x.DryWarehouseCellsInfo).HasForeignKey(x => x.refDryWareHouse);
            modelBuilder.Entity<TradepointsinDrywarehouse>().HasRequired(x => x.DryWarehouse).WithMany(x => x.TradepointsinDrywarehouse).HasForeignKey(x => x.refDryWarehouse);
            modelBuilder.Entity<RefregeratorDepoSectionsInfo>().HasRequired(x => x.RefregeratorDepots).WithMany(x => x.RefregeratorDepoSectionsInfo).HasForeignKey(x => x.refDepot);
            modelBuilder.Entity<TradePointsInCell>().HasRequired(x => x.RefregeratorDepoSectionsInfo).WithMany(x => x.TradePointsInCell).HasForeignKey(x => x.refRefregeratorDepoSectionsInfo);

            modelBuilder.Entity<JALSAVEL_RequestContent>().HasRequired(x => x.JALSAVEL_Requests).WithMany(x => x.JALSAVEL_RequestContent).HasForeignKey(x => x.refRequest);
            modelBuilder.Entity<JALSAVEL_SomeProduscts>().HasRequired(x => x.JALSAVEL_Flavors).WithMany(x => x.JALSAVEL_SomeProduscts).HasForeignKey(x => x.reftoMainFl);
            modelBuilder.Entity<JALSAVEL_Сomposition>().HasRequired(x => x.JALSAVEL_Flavors).WithMany(x => x.JALSAVEL_Сomposition).HasForeignKey(x => x.refFlavor);
            modelBuilder.Entity<JALSAVEL_VehicleContent>().HasRequired(x => x.JALSAVEL_OperatingCars).WithMany(x => x.JALSAVEL_VehicleContent).HasForeignKey(x => x.refOperatingsCars);
        }
    
        public virtual DbSet<aspnet_Applications> aspnet_Applications { get; set; }
        public virtual DbSet<aspnet_Roles> aspnet_Roles { get; set; }
        public virtual DbSet<aspnet_Users> aspnet_Users { get; set; }
        public virtual DbSet<BarCodesData> BarCodesData { get; set; }
        public virtual DbSet<CellsTypes> CellsTypes { get; set; }
        public virtual DbSet<CustomerManagersDepotAccess> CustomerManagersDepotAccess { get; set; }
        public virtual DbSet<CustomerRequestsInfo> CustomerRequestsInfo { get; set; }
        public virtual DbSet<Customers> Customers { get; set; }
        public virtual DbSet<CustomersRequests> CustomersRequests { get; set; }
        public virtual DbSet<CustomerTempRequestData> CustomerTempRequestData { get; set; }
        public virtual DbSet<DepotValueinRequest> DepotValueinRequest { get; set; }
        public virtual DbSet<DevJobs> DevJobs { get; set; }
        public virtual DbSet<Devs> Devs { get; set; }
        public virtual DbSet<DryWarehouse> DryWarehouse { get; set; }
        public virtual DbSet<DryWarehouseCellsDetails> DryWarehouseCellsDetails { get; set; }
        public virtual DbSet<DryWarehouseCellsInfo> DryWarehouseCellsInfo { get; set; }
        public virtual DbSet<DWBarCodesData> DWBarCodesData { get; set; }
        public virtual DbSet<DWValuesinRequest> DWValuesinRequest { get; set; }
        public virtual DbSet<IceCreamFlovors> IceCreamFlovors { get; set; }
        public virtual DbSet<JALSAVEL_Bonus> JALSAVEL_Bonus { get; set; }
        public virtual DbSet<JALSAVEL_CarNumbers> JALSAVEL_CarNumbers { get; set; }
        public virtual DbSet<JALSAVEL_Dirvers> JALSAVEL_Dirvers { get; set; }
        public virtual DbSet<JALSAVEL_FirstRequestBonus> JALSAVEL_FirstRequestBonus { get; set; }
        public virtual DbSet<JALSAVEL_Flavors> JALSAVEL_Flavors { get; set; }
        public virtual DbSet<JALSAVEL_MinForDeliv> JALSAVEL_MinForDeliv { get; set; }
        public virtual DbSet<JALSAVEL_OperatingCars> JALSAVEL_OperatingCars { get; set; }
        public virtual DbSet<JALSAVEL_RequestContent> JALSAVEL_RequestContent { get; set; }
        public virtual DbSet<JALSAVEL_RequestDisParameters> JALSAVEL_RequestDisParameters { get; set; }
        public virtual DbSet<JALSAVEL_SomeProduscts> JALSAVEL_SomeProduscts { get; set; }
        public virtual DbSet<JALSAVEL_Stat> JALSAVEL_Stat { get; set; }
        public virtual DbSet<JALSAVEL_VehicleContent> JALSAVEL_VehicleContent { get; set; }
        public virtual DbSet<JALSAVEL_WorkingHours> JALSAVEL_WorkingHours { get; set; }
        public virtual DbSet<JALSAVEL_Сomposition> JALSAVEL_Сomposition { get; set; }
        public virtual DbSet<MorojoneRequestsHistory> MorojoneRequestsHistory { get; set; }
        public virtual DbSet<RaznoeRequestsHistory> RaznoeRequestsHistory { get; set; }
        public virtual DbSet<RefregeratorDepoSectionsInfo> RefregeratorDepoSectionsInfo { get; set; }
        public virtual DbSet<RefregeratorDepots> RefregeratorDepots { get; set; }
        public virtual DbSet<Requests> Requests { get; set; }
        public virtual DbSet<RequestsComments> RequestsComments { get; set; }
        public virtual DbSet<RequestsHistory> RequestsHistory { get; set; }
        public virtual DbSet<RequestsHistoryComments> RequestsHistoryComments { get; set; }
        public virtual DbSet<SkladAccess> SkladAccess { get; set; }
        public virtual DbSet<TPMessages> TPMessages { get; set; }
        public virtual DbSet<TradePoints> TradePoints { get; set; }
        public virtual DbSet<TradePointsInCell> TradePointsInCell { get; set; }
        public virtual DbSet<TradepointsinDrywarehouse> TradepointsinDrywarehouse { get; set; }
    }
}
