/*
 * Returns the checklist sections with their items attached, first seeding a fixed default
 * checklist when the section table reads back empty. Sections go in through this repository and
 * items through a second repository on the same database path, because a section's items
 * collection is marked Ignore and is not stored with the section row. After any seeding, both
 * tables are read again and items are regrouped under sections by matching sectionId to Id.
 * Seeding runs inside GetSections, so the first call makes 24 sequential inserts: 5 sections and
 * 19 items.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using AlneDor.Helpers;
using AlneDor.Model;

namespace AlneDor.Data.Repositories
{
    public class CkeckListSectionsRepository : AlneDor.Repositories.BaseRepository<ChecklistSections>
    {
        /// <summary>
        /// Created in the constructor on the same path as this repository; GetSections uses it to
        /// insert the seed items and to read the items back.
        /// </summary>
        ChecklistItemsRepository _itemsRepository;

        public CkeckListSectionsRepository(string path) : base(path)
        {
            _itemsRepository = new ChecklistItemsRepository(path);
        }

        /// <summary>
        /// Steps run in this order: seed if needed, reload sections, reload items, attach. Each
        /// call reads the item table once and filters it once per section, so five seeded sections
        /// with 19 items mean five passes over 19 rows.
        /// </summary>
        public async Task<List<ChecklistSections>> GetSections()
        {
            var sections = await GetItems();

            // Only sections are checked: a table holding any section skips seeding entirely, so
            // removed seed sections are not restored and the item table is not inspected here.
            if (sections == null || !sections.Any())
            {
                // Seed ids are fixed rather than generated: sections are 1001 to 1005, and each
                // item is 1000 plus 100 times the section's last digit plus its position, e.g.
                // section 1002's third item is 1203. Every seeded section starts with show false
                // and every item with isChecked false.
                var section1 = new ChecklistSections
                {
                    Id = 1001,
                    show = false,
                    title = "Mind-Set, Physical, and Emotional Preparation",
                    iconSource = "ChecklistMind",
                    items = new CustomObservableCollection<ChecklistItems>
                    {
                        new ChecklistItems
                        {
                            // sectionId must repeat the owning section's Id; the final regrouping
                            // reads only this field, so an item with a wrong value would be stored
                            // yet appear under no section or under the wrong one.
                            Id = 1101,
                            sectionId = 1001,
                            isChecked = false,
                            text =
                                "Ensure a positive message to loved ones/family."
                        },
                        new ChecklistItems
                        {
                            Id = 1102,
                            sectionId = 1001,
                            isChecked = false,
                            text = "Prepare your mind for where your body will have to go."
                        },
                        new ChecklistItems
                        {
                            Id = 1103,
                            sectionId = 1001,
                            isChecked = false,
                            text = "Get the necessary rest for proper performance."
                        },
                        new ChecklistItems
                        {
                            Id = 1104,
                            sectionId = 1001,
                            isChecked = false,
                            text = "Maintain proper physical fitness and nutrition."
                        },
                        new ChecklistItems
                        {
                            Id = 1105,
                            sectionId = 1001,
                            isChecked = false,
                            text = "Always maintain awareness; complacency kills."
                        },
                    }
                };

                //insert section 1 to db
                await Add(section1);

                // Adding the section stores only its own columns, since items is ignored by
                // SQLite; each item needs its own insert through the item repository, awaited one
                // at a time.
                foreach (var item in section1.items)
                {
                    await _itemsRepository.Add(item);
                }

                // Sections 2 to 5 repeat the same three steps: build the section with its items,
                // add the section, then add each item.
                var section2 = new ChecklistSections
                {
                    Id = 1002,
                    show = false,
                    title = "Uniform and Equipment",
                    iconSource = "ChecklistUniform",
                    items = new CustomObservableCollection<ChecklistItems>
                    {
                        new ChecklistItems
                        {
                            Id = 1201,
                            sectionId = 1002,
                            isChecked = false,
                            text =
                                "Ensure that your gear is in order and that your uniform is clean and pressed, with shoes shined daily (a sharp uniform appearance is a force multiplier)."
                        },
                        new ChecklistItems
                        {
                            Id = 1202,
                            sectionId = 1002,
                            isChecked = false,
                            text = "Whenever in uniform, ALWAYS wear appropriate body armor. When in plain clothes, wear armor as often as practical."
                        },
                        new ChecklistItems
                        {
                            Id = 1203,
                            sectionId = 1002,
                            isChecked = false,
                            text = "Maintain all weapons systems daily; ensure that all weapons systems and armament electronic releases are operational and functioning properly before going on patrol."
                        },
                        new ChecklistItems
                        {
                            Id = 1204,
                            sectionId = 1002,
                            isChecked = false,
                            text = "Safely “press check” duty firearms to ensure proper chambering (a professional always conducts a press check)."
                        },
                        new ChecklistItems
                        {
                            Id = 1205,
                            sectionId = 1002,
                            isChecked = false,
                            text = "Ensure that sufficient medical gear is part of first-line gear (tourniquet, combat bandage, gauze, hemostatic agent)."
                        },
                        new ChecklistItems
                        {
                            Id = 1206,
                            sectionId = 1002,
                            isChecked = false,
                            text = "Ensure immediate availability of go-bag/active-shooter bag, containing extra ammunition and extra medical gear, AT A MINIMUM."
                        },
                    }
                };

                // The section row is written before its items, the same order as for section 1.
                await Add(section2);

                foreach (var item in section2.items)
                {
                    await _itemsRepository.Add(item);
                }

                // Section 1003's items list isChecked before sectionId; initializer order has no
                // effect, and the ids follow the same scheme.
                var section3 = new ChecklistSections
                {
                    Id = 1003,
                    show = false,
                    title = "Pre-Duty Intel",
                    iconSource = "ChecklistIntel",
                    items = new CustomObservableCollection<ChecklistItems>
                    {
                        new ChecklistItems
                        {
                            Id = 1301,
                            isChecked = false,
                            sectionId = 1003,
                            text =
                                "Be alert at roll call or during the pre-shift announcements, messages, and alerts, paying specific attention to officer safety bulletins and BOLOs."
                        },
                        new ChecklistItems
                        {
                            Id = 1302,
                            isChecked = false,
                            sectionId = 1003,
                            text = "Be aware of other officers’ mental preparedness and readiness for duty."
                        },
                        new ChecklistItems
                        {
                            Id = 1303,
                            isChecked = false,
                            sectionId = 1003,
                            text = "Maintain awareness of national events and trends that can affect local law enforcement."
                        },
                    }
                };

                await Add(section3);

                foreach (var item in section3.items)
                {
                    await _itemsRepository.Add(item);
                }


                // Section 1004 has the fewest seed items, two: 1401 and 1402.
                var section4 = new ChecklistSections
                {
                    Id = 1004,
                    show = false,
                    title = "Vehicle Preparation",
                    iconSource = "ChecklistVehicle",
                    items = new CustomObservableCollection<ChecklistItems>
                    {
                        new ChecklistItems
                        {
                            Id = 1401,
                            isChecked = false,
                            sectionId = 1004,
                            text =
                                "Ensure that your duty vehicle is in good repair and roadworthy, including suitability for emergency vehicle operations."
                        },
                        new ChecklistItems
                        {
                            Id = 1402,
                            isChecked = false,
                            sectionId = 1004,
                            text = "Ensure that all radios, data terminals, and audiovisual components are in proper working order and properly calibrated."
                        },
                    }
                };

                await Add(section4);

                foreach (var item in section4.items)
                {
                    await _itemsRepository.Add(item);
                }

                // Section 1005 closes the seed set; after its three items are written the seeding
                // branch ends and control joins the normal reload path.
                var section5 = new ChecklistSections
                {
                    Id = 1005,
                    show = false,
                    title = "Prepare to Be a Professional",
                    iconSource = "ChecklistProfessional",
                    items = new CustomObservableCollection<ChecklistItems>
                    {
                        new ChecklistItems
                        {
                            Id = 1501,
                            isChecked = false,
                            sectionId = 1005,
                            text =
                                "Reaffirm your oath of office and oath of honor."
                        },
                        new ChecklistItems
                        {
                            Id = 1502,
                            isChecked = false,
                            sectionId = 1005,
                            text = "Ensure that you are familiar with your state’s laws, your local rules and ordinances, and your agency’s policies and procedures."
                        },
                        new ChecklistItems
                        {
                            Id = 1503,
                            isChecked = false,
                            sectionId = 1005,
                            text = "Recognize your biases, and do not allow them to affect your judgment."
                        },
                    }
                };

                await Add(section5);
                foreach (var item in section5.items)
                {
                    await _itemsRepository.Add(item);
                }
            }

            // Sections are read again whether or not seeding just ran, so the freshly seeded case
            // and the existing-data case go through the same regrouping below.
            sections = await GetItems();
            // All items are read in one call and split per section in memory rather than queried
            // once per section.
            var items = await _itemsRepository.GetItems();

            foreach (var section in sections)
            {
                // The items collection is replaced, not merged, with the items whose sectionId
                // equals this section's Id; a section without matches gets an empty collection.
                // Example: section 1004 receives 1401 and 1402. Items whose sectionId matches no
                // section are left out of the result.
                section.items = new CustomObservableCollection<ChecklistItems>(items.Where(c => c.sectionId == section.Id).ToList());
            }

            // Sections come back in the order GetItems returned them; no sorting by Id is done
            // here.
            return sections;
        }
    }
}
