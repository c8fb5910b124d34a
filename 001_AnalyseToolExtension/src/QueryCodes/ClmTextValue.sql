SELECT val.text_value
FROM clm.t_text_value val
WHERE val.entry_id = ':entryId'
