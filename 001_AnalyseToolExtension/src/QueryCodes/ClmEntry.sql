SELECT ent.parent_key_id, ent.entry_id, ent.entry_name, ent.entry_type, ent.entry_desc, ent.key_name,
       ent.key_type, ent.key_desc, ent.division, ent.created, ent.updated
FROM clm.t_entry ent
WHERE 1 = 1 :where
ORDER BY ent.key_name, ent.entry_name
