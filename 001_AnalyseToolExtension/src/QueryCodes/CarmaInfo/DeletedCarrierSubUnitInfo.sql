SELECT dsl.pos_id, dsl.subunit_id, dsl.subunit_id_type, dsl.created, dsl.updated, dsl.updated deleted
FROM carma.t_car_subunit_log dsl
WHERE dsl.car_id = ':carrierId' AND dsl.transaction_type = 'Delete_Subunit'
ORDER BY dsl.pos_id
