/*
 * EF Core context for the MySQL database that SecurityUtils and the tests create with new
 * mitchdbContext(). OnConfiguring supplies a local connection string when nothing else configured
 * the builder. OnModelCreating first declares the relations, including those of entities that have
 * no DbSet here. It then renames every table and column the model holds to lowercase snake case
 * through SnakeCase. The renaming loop comes last so that it also covers the entity types the
 * Entity<T> calls above add to the model.
 */
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;

namespace Mitch.Models
{
    public class mitchdbContext : DbContext
    {
        public virtual DbSet<Banner> Banner { get; set; }
        public virtual DbSet<Chat> Chat { get; set; }
        public virtual DbSet<User> User { get; set; }
        public virtual DbSet<UserType> UserType { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Reached whenever the context is built with the parameterless constructor, because
            // nothing has configured the builder yet.
            if (!optionsBuilder.IsConfigured)
            {
                // Connection Reset: the login's raw SQL sets character_set_results=latin1 on its pooled connection
                optionsBuilder.UseMySQL("server=localhost;port=3306;database=mitchdb;user=mitch;password=mitch;Connection Reset=true");
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // UserType is keyed by its string Code rather than by a numeric id, and
            // User.CodeUserType refers to it; the tests look one up with Find("LBF").
            modelBuilder.Entity<UserType>().HasKey(e => e.Code);

            modelBuilder.Entity<User>(entity =>
            {
                entity.HasOne(d => d.CodeUserTypeNavigation).WithMany(p => p.User).HasForeignKey(d => d.CodeUserType);
                // User has two relations to the same province type, so each one names its own
                // inverse collection to keep residence and seat apart.
                entity.HasOne(d => d.IdProvinciaResidenzaNavigation).WithMany(p => p.UserIdProvinciaResidenzaNavigation).HasForeignKey(d => d.IdProvinciaResidenza);
                entity.HasOne(d => d.IdProvinciaSedeNavigation).WithMany(p => p.UserIdProvinciaSedeNavigation).HasForeignKey(d => d.IdProvinciaSede);
            });

            modelBuilder.Entity<Chat>(entity =>
            {
                // Chat points at User twice. Naming the inverse collection for each role tells EF
                // Core which navigation pairs with which, since two navigations to one type cannot
                // be paired by convention.
                entity.HasOne(d => d.IdSenderNavigation).WithMany(p => p.ChatIdSenderNavigation).HasForeignKey(d => d.IdSender);
                entity.HasOne(d => d.IdReceiverNavigation).WithMany(p => p.ChatIdReceiverNavigation).HasForeignKey(d => d.IdReceiver);
            });

            modelBuilder.Entity<Matching>(entity =>
            {
                // Same pairing as Chat: the requesting and the responding user each get their own
                // inverse collection on User.
                entity.HasOne(d => d.IdUserRequestNavigation).WithMany(p => p.MatchingIdUserRequestNavigation).HasForeignKey(d => d.IdUserRequest);
                entity.HasOne(d => d.IdUserResponseNavigation).WithMany(p => p.MatchingIdUserResponseNavigation).HasForeignKey(d => d.IdUserResponse);
            });

            modelBuilder.Entity<PushHistory>().HasOne(d => d.IdAdminNavigation).WithMany(p => p.PushHistory).HasForeignKey(d => d.IdAdmin);
            modelBuilder.Entity<Qualification>().HasOne(d => d.IdUserNavigation).WithMany(p => p.Qualification).HasForeignKey(d => d.IdUser);
            modelBuilder.Entity<UserPhoto>().HasOne(d => d.IdUserNavigation).WithMany(p => p.UserPhoto).HasForeignKey(d => d.IdUser);

            modelBuilder.Entity<UserProfession>(entity =>
            {
                // UserProfession links a user to a profession, one row per pair;
                // UserProfessionVisible below has the same two relations.
                entity.HasOne(d => d.IdUserNavigation).WithMany(p => p.UserProfession).HasForeignKey(d => d.IdUser);
                entity.HasOne(d => d.IdProfessionNavigation).WithMany(p => p.UserProfession).HasForeignKey(d => d.IdProfession);
            });

            modelBuilder.Entity<UserProfessionVisible>(entity =>
            {
                entity.HasOne(d => d.IdUserNavigation).WithMany(p => p.UserProfessionVisible).HasForeignKey(d => d.IdUser);
                entity.HasOne(d => d.IdProfessionNavigation).WithMany(p => p.UserProfessionVisible).HasForeignKey(d => d.IdProfession);
            });

            // tables and columns are named in lowercase snake_case (IdProvinciaResidenza -> id_provincia_residenza)
            foreach (var entityType in modelBuilder.Model.GetEntityTypes())
            {
                // For example, class UserProfessionVisible becomes table user_profession_visible.
                entityType.SetTableName(SnakeCase(entityType.ClrType.Name));
                foreach (var property in entityType.GetProperties())
                {
                    // For example, IsMessageRead becomes is_message_read and Onesignalid becomes
                    // onesignalid, because only capitals get an underscore.
                    property.SetColumnName(SnakeCase(property.Name));
                }
            }
        }

        private static string SnakeCase(string name)
        {
            // The lookbehind skips a capital at position 0, so "Id" becomes "id" and not "_id".
            // Consecutive capitals each get their own underscore, so "URL" would become "u_r_l".
            return Regex.Replace(name, "(?<!^)([A-Z])", "_$1").ToLowerInvariant();
        }
    }
}
